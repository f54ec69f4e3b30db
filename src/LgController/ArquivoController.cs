/*
 * Serves stored images over MVC. Each action gets a physical file path for an id from the service
 * and passes it to ImagemBase, which returns the file with a content type built from the path's
 * extension.
 */
using System.Web.Mvc;
using LgAtributos;
using LgEnumeradores;
using LgInfraServico;
using LgUtilitarios;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class ArquivoController : Selsalio.Arquitetura.Controllers.LgServiceController<ArquivoService>
    {
        #region Métodos Públicos

        public virtual ActionResult ImagemDeConteudo(int id)
        {
            var caminhoFisico = Service.ObtenhaUriDeImagemDeConteudo(id, true);

            return ImagemBase(caminhoFisico);
        }

        public virtual ActionResult ImagemDoUsuario(int id)
        {
            var caminhoFisico = Service.ObterAUriDaFotoDoUsuario(id, true);

            return ImagemBase(caminhoFisico);
        }

        #endregion

        #region Métodos Privados

        private ActionResult ImagemBase(string uri)
        {
            // The content type comes only from the path, not from the file's bytes: "image/" plus
            // the extension without its dot, so a path ending in foto.png is sent as image/png.
            return 
                    File(uri, 
                        $"image/{UtilitarioDeUri.ExtensaoSemPonto(uri)}");
        }

        #endregion
    }
}
