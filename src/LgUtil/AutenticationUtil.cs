/*
 * Issues and validates HMAC-SHA256 signed JWTs using a symmetric key held for the whole process.
 * GerarToken builds a descriptor with the claims, an issuer and a lifetime starting now.
 * GetPrincipal checks the signature and expiry, but not issuer or audience, and maps failures to
 * exceptions with Portuguese messages. Both sides read the Secret getter, so they share a key only
 * within one process.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.IdentityModel.Tokens.Jwt;
using System.IdentityModel;
using System.IdentityModel.Protocols.WSTrust;
using LgUtilitarios;

namespace LgUtil
{
    public static class AutenticationUtil
    {

        private static string _secret { get; set; }

        private static string Secret
        {
            get
            {
                if (_secret != null)
                    return _secret;
                else
                {
                    // A new HMACSHA256 instance carries a random key, so the secret is created on
                    // first use and cached. Tokens issued before a restart no longer validate.
                    _secret = Convert.ToBase64String(new HMACSHA256().Key);
                    return _secret;
                }
            }
        }

        public static ClaimsPrincipal GetPrincipal(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                throw new AccessViolationException("Token não informado");
            }

            JwtSecurityTokenHandler tokenHandler = new JwtSecurityTokenHandler();
            // The as cast yields null when the token read is not a JwtSecurityToken, which the
            // check below rejects.
            JwtSecurityToken jwtToken = tokenHandler.ReadToken(token) as JwtSecurityToken;

            if (jwtToken == null)
            {
                throw new AccessViolationException();
            }

            try
            {
                // The signing bytes are the ASCII characters of the Base64 text, not the decoded
                // key, matching CriarDescritorDeToken.
                var key = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Secret));

                // Tokens without an expiry are rejected. The issuer written by GerarToken is not
                // checked here.
                TokenValidationParameters parameters = new TokenValidationParameters
                {

                    RequireExpirationTime = true,
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    IssuerSigningKey = key
                };


                SecurityToken securityToken;
                ClaimsPrincipal principal = new JwtSecurityTokenHandler().ValidateToken(token, parameters, out securityToken);



                return principal;
            }
            catch (SecurityTokenExpiredException)
            {
                // Expiry and signature errors become TimeoutException. Any other validation error
                // becomes AccessViolationException carrying the original message.
                throw new TimeoutException("Token expirado");
            }
            catch (SignatureVerificationFailedException)
            {
                throw new TimeoutException("Token inválido");
            }
            catch (Exception ex)
            {
                throw new AccessViolationException($"Erro na validação do token: {ex.Message}");
            }
        }

        /// <summary>
        /// The default lifetime is 20 minutes. With expireMinutes 30 at 10:00 local time, NotBefore
        /// is 10:00 and Expires is 10:30.
        /// </summary>
        public static string GerarToken(ClaimsIdentity claims, int expireMinutes = 20)
        {
            var securityToken = CriarDescritorDeToken(expireMinutes, claims);
            var handler = new JwtSecurityTokenHandler();

            return handler.WriteToken(securityToken);
        }

        private static SecurityToken CriarDescritorDeToken(int expireMinutes, ClaimsIdentity claims)
        {
            var secret = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Secret));
            // This URI identifies HMAC-SHA256, the algorithm validation expects for the same key.
            var credentials = new SigningCredentials(secret, "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256");
            var lifetime = new Lifetime(DateTime.Now, DateTime.Now.AddMinutes(expireMinutes));

            var tokenDescriptor = new SecurityTokenDescriptor
            {

                Subject = claims,
                Issuer = "Selsalio.Arquitetura",
                Expires = lifetime.Expires,
                NotBefore = lifetime.Created,
                SigningCredentials = credentials
            };

            var tokenHander = new JwtSecurityTokenHandler();
            return tokenHander.CreateToken(tokenDescriptor);
        }
    }

}
