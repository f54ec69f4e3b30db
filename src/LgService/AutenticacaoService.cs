/*
 * Issues and reads authentication tokens. GereToken validates the supplied credentials, finds the
 * matching user through SpecAutenticacaoSpec, and validates that result. It then copies the user's
 * identity, contact, profile and document fields into claims and passes them with the value 20 to
 * AutenticationUtil.GerarToken. ObterPrincipal and ObterClaims turn a token back into a principal
 * or a list of claim pairs. Autenticar hands the token and the local HTTP context to
 * UtilitarioDeAutenticacao.
 */
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Services;
using Selsalio.Arquitetura.Specifications;
using LgEspecificacoes;
using LgModel;
using LgUtil;
using LgValidation;
using LgVModel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Claims;
using System.Web;
using System.Data;
using ClosedXML.Excel;
using System.IO;
using LgConstantes;
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Util;

namespace LgService
{
    public class AutenticacaoService : TransactionalService
    {
        protected virtual UsuarioService UsuarioService
        {
            get
            {
                return null;
            }
        }
        public new LgValidation.AuthenticationValidation AuthenticationValidation => base.Validation as AuthenticationValidation;
        protected override Type ValidationType => typeof(AuthenticationValidation);
        public String GereToken(AutenticacaoUsuarioVModel autencicacaoUsuario)
        {
            // The input is checked before any query runs, so a rejected request never reaches the
            // user lookup.
            AuthenticationValidation.ValidePreAutenticacao(autencicacaoUsuario);
            var spec = SpecFactory.Create<SpecAutenticacaoSpec>(this);
            spec.DefinaParametros(autencicacaoUsuario);
            var usuario = spec.FirstOrDefault() as Usuario;
            // This validation has to come before the claims are built, because every claim below
            // dereferences usuario.
            AuthenticationValidation.ValideAutenticacao(usuario);
            var claimsIdentity = new ClaimsIdentity(new Claim[] {
                            new Claim("IdPessoa",usuario.IdPessoa.ToString()),
                            new Claim("Login",usuario.Login ),
                            new Claim("Nome",usuario.Nome ),
                            new Claim("Email",usuario.Email ),
                            new Claim("Perfil",usuario.Perfil),
                            new Claim("Documento",usuario.Documento),
                            new Claim("DocumentoTipo",usuario.EnumDocumentoTipo.ToString())
                        });
            String token = AutenticationUtil.GerarToken(claimsIdentity, 20);
            return token;
        }

        public ClaimsPrincipal ObterPrincipal(String token)
        {
            var retorno = AutenticationUtil.GetPrincipal(token);
            return retorno;
        }

        public Object ObterClaims(String token)
        {
            ClaimsPrincipal principal = AutenticationUtil.GetPrincipal(token);
            // The first claim is used only to reach its Subject, the identity that owns it, so the
            // next line lists every claim of that identity.
            var identity = principal.Claims.FirstOrDefault();
            // Each claim becomes an anonymous pair of Type and Value. The result is null when the
            // principal has no claims.
            var retorno = identity?.Subject.Claims.Select(x => new { x.Type, x.Value });
            return retorno;
        }

        public bool Autenticar(string token)
        {
            UtilitarioDeAutenticacao.Autenticar(LocalHttpContext, token);
            // This method has no false path, so it always returns true when it returns at all.
            return true;
        }        
    }
}
