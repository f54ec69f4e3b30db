/*
 * Path and URL helpers. They map an app-relative path to a file path under the application base
 * directory, build the application's absolute URL from the current request, join URL segments with
 * single slashes and return a file extension without its dot.
 */
using System;
using System.Linq;
using Selsalio.Arquitetura.Model;

namespace LgUtilitarios
{
    public static class UtilitarioDeUri
    {
        /// <summary>
        /// "~/img/a.png" becomes "img\a.png" and is joined to the base directory.
        /// </summary>
        public static string ObtenhaCaminhoAbsoluto(this string uriRelativo)
        {
            uriRelativo = uriRelativo.Replace(@"/", @"\");
            if (uriRelativo.StartsWith(@"~\"))
            {
                uriRelativo = uriRelativo.Substring(2, uriRelativo.Length - 2);
            }
            // The leading backslash is removed because Path.Combine returns a rooted second
            // argument on its own, discarding the base directory.
            if (uriRelativo.StartsWith(@"\"))
            {
                uriRelativo = uriRelativo.Substring(1, uriRelativo.Length - 1);
            }
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,uriRelativo);
        }

        public static string ObtenhaUrlCompleta(this UserSessionRequest userSessionRequest, string urlComplementar = "")
        {
            var request = userSessionRequest.LocalHttpContext.Request;
            // Scheme, HTTP_HOST and the application path are joined by Combine; a null Url leaves
            // just "://" before the host.
            return Combine(request.Url?.Scheme + "://" + request.ServerVariables["HTTP_HOST"], request.ApplicationPath, urlComplementar);
        }

        public static string Combine(this string url1, params string[] urls) 
        { 
            var list = urls.ToList(); 
            list.Insert(0, url1); 
            for (int i = 0; i < list.Count; i++) 
            { 
                list[i] = list[i].TrimEnd('/'); 
                list[i] = list[i].TrimStart('/');
                list[i] = list[i].TrimEnd('/');
                list[i] = list[i].TrimStart('/');
            } 
             
            list = list.Where(x => !string.IsNullOrWhiteSpace(x)).ToList();            
            
            return string.Join("/", list); 
        }

        public static string ExtensaoSemPonto(this string uri)
        {
            var extensaoUri = System.IO.Path.GetExtension(uri);
            // ".png" gives "png"; a path without an extension gives an empty string.
            return string.IsNullOrWhiteSpace(extensaoUri) ? string.Empty : extensaoUri.Substring(1, extensaoUri.Length - 1);
        }
    }
}
