/*
 * Locates user and content images on disk and builds request-based URLs for them. Images sit in
 * subfolders named after the last digit of the id. A file matches when its name is the id, or id
 * plus a suffix, with any extension. The path getters share ObtenhaImagem, which falls back to a
 * configured default image or to the folder itself.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Claims;
using System.Web.Configuration;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Services;
using LgEntidades;
using LgEspecificacoes;
using LgModel;
using LgUtilitarios;
using selsalio.infraestrutura.especificacoes;

namespace LgInfraServico{
	public class ArquivoService : TransactionalService
	{
			
		public string ObterAUriDaFotoDoUsuario(int id, bool permitirImagemPadrao = true)
		{
			// The bucket folder is the last character of the invariant id text, so id 1234 goes to
			// folder "4".
			var diretorio = Path.Combine(Configuracoes.DiretorioUploadUsuario, id.ToString(CultureInfo.InvariantCulture).Last().ToString());
			return ObtenhaImagem(id, diretorio,Configuracoes.ImagemPadraoDeUsuario, permitirImagemPadrao);
		}

		public string ObtenhaUriDeImagemDeConteudo(int id, bool permitirImagemPadrao = true)
		{
			var diretorio = Path.Combine(Configuracoes.DiretorioDeUploadDeImagensDeCursosLms, id.ToString(CultureInfo.InvariantCulture).Last().ToString());
			// Content images carry a "-listagem" suffix, so id 57 matches "57-listagem.*" in
			// folder "7".
			return ObtenhaImagem(id, diretorio, Configuracoes.ImagemPadraoDeConteudoCms, permitirImagemPadrao, "listagem");
		}

		public string ObtenhaUrlDeImagemDeConteudo(int id)
		{
			// Only formats a route against the current request. It does not check that any image
			// exists.
			return UtilitarioDeUri.ObtenhaUrlCompleta(this.SessionRequest, string.Format("Infra/Arquivo/ImagemDeConteudo/{0}", id));
		}

		public string ObterAUrlDaFotoDoUsuario(int id)
		{
			return UtilitarioDeUri.ObtenhaUrlCompleta(this.SessionRequest, string.Format("Infra/Arquivo/ImagemDoUsuario/{0}", id));
		}

		private string ObtenhaImagem(int id, string diretorio, string imagemPadrao, bool permitirImagemPadrao, string sulfixo = null)
		{
			var filtroDeBusca = !string.IsNullOrEmpty(sulfixo) ? id.ToString(CultureInfo.InvariantCulture) + "-" + sulfixo + ".*" : id.ToString(CultureInfo.InvariantCulture) + ".*";
			var absluteDiretorio = UtilitarioDeUri.ObtenhaCaminhoAbsoluto(diretorio);
			var arquivos = this.ObtenhaArquivosBaseadoEmFiltro(filtroDeBusca, SearchOption.TopDirectoryOnly, absluteDiretorio);
			// When several files match, the first one GetFiles returns wins. With no match and
			// permitirImagemPadrao false, the caller gets the directory path instead of a file.
			return arquivos.Any() ? arquivos.First() : (permitirImagemPadrao ? UtilitarioDeUri.ObtenhaCaminhoAbsoluto(imagemPadrao) : absluteDiretorio);
		}

		private string[] ObtenhaArquivosBaseadoEmFiltro(string filtro, SearchOption opcoesDeBusca, string caminhoAbsoluto)
		{
			// A missing folder yields an empty array, so the caller takes the fallback instead of
			// GetFiles throwing.
			return !Directory.Exists(caminhoAbsoluto) ? new string[0] : Directory.GetFiles(caminhoAbsoluto, filtro ,opcoesDeBusca);
		}

    }

}
