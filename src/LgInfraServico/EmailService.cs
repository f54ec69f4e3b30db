/*
 * Serves stored email data: scheduled messages, notices, and a zip of every email template for the
 * client named in the "cliente" app setting. The zip is built in three steps. ObtenhaDiretorios
 * finds one folder per Areas module plus a "portal" folder. ObtenhaArquivos fills each entry's
 * HTML file list. ComprimaArquivo writes the database messages, copies those files into a fresh
 * temp folder, zips it and deletes the folder. The steps share only the Diretorio list.
 */
using Selsalio.Arquitetura.Services;
using LgEntidades;
using LgEspecificacoes;
using LgModel;
using LgUtilitarios;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using Dapper;
using Selsalio.Arquitetura.Model;
using selsalio.infraestrutura.especificacoes;

namespace LgInfraServico
{
    public class EmailService : LgService<ConteudoEmail>
    {
        protected virtual LgService<ConfiguracaoTemplateEmail> ConfiguracaoTemplateEmailService { get; }
		
        protected virtual LgService<LgModel.Comunicados> ComunicadosService { get; }

        protected virtual LgService<LgModel.MensagemEmailAgendada> MensagemEmailAgendadaService { get; }

        public string ObtenhaUriDeTodosOsTemplatesPorCliente()
        {
            var cliente = WebConfigurationManager.AppSettings["cliente"];
            var diretorios = ObtenhaDiretorios(cliente);
            // Must run before compression, because Arquivos stays null until this step and
            // ComprimaArquivo iterates it.
            ObtenhaArquivos(diretorios);
            return ComprimaArquivo(diretorios);
        }

        public IEnumerable<LgModel.Comunicados> ObterComunicadosDaTrilha()
        {
            var comunicadosSpec = CreateSpec<ComunicadosSpec>();
            // Page 0 with int.MaxValue items per page returns every row the spec selects.
            return ComunicadosService.List(comunicadosSpec, new LgPaginacao(0, true, int.MaxValue) );
        }

        public IEnumerable<LgModel.MensagemEmailAgendada> ObterMensagensAgendadas()
        {
            var spec = CreateSpec<MensagemEmailAgendadaSpec>();
            return MensagemEmailAgendadaService.List(spec, new LgPaginacao(0, true, int.MaxValue));
        }

        private void CrieArquivosDoBancoDeDados(string destino)
        {
           var template = ConfiguracaoTemplateEmailService.FirstOrDefault();
            // Needs a ConfiguracaoTemplateEmail row to exist. At most 1024 contents fit in this
            // single page.
            var conteudos = List(CreateSpec<ConteudoEmailAllSpec>(), new LgPaginacao(0, true, 1024));
            foreach (var conteudoEmail in conteudos)
            {
                // Id 7 with Nome "Boas" gives "07_BDBoas.html". Ids of three or more digits are
                // written in full.
                var path = Path.Combine(destino, conteudoEmail.Id.ToString("00") + "_BD" + conteudoEmail.Nome + ".html");
                StreamWriter arquivo = File.CreateText(path);
                // A custom Template wins over TemplatePadrao, and every {corpo} marker receives
                // the message body.
                var html = (template.Template ?? template.TemplatePadrao).Replace("{corpo}", conteudoEmail.Conteudo);
                arquivo.Write(html);
                arquivo.Close();
                arquivo.Dispose();
            }
        }

        private string ComprimaArquivo(List<Diretorio> diretorios)
        {
            // Each call works in its own GUID folder under temp, so concurrent calls do not mix
            // files. The temp_zip folder is shared and kept.
            var guid  = Guid.NewGuid().ToString();
            var diretorioTemp = UtilitarioDeUri.ObtenhaCaminhoAbsoluto("\\temp");
            var tempDiretorio = Path.Combine(diretorioTemp, guid);
            var tempResultado = Path.Combine(diretorioTemp, "temp_zip");

            Directory.CreateDirectory(tempDiretorio);

            if (!Directory.Exists(tempResultado))
                {
                    Directory.CreateDirectory(tempResultado);

                }
           
            CrieArquivosDoBancoDeDados(tempDiretorio);
            foreach (var diretorio in diretorios)
            {
                foreach (var f in diretorio.Arquivos)
                {
                    var finfo = new FileInfo(f);
                    // The original extension stays in the name, so "boas.cshtml" from module
                    // Cursos becomes "Cursos_boas.cshtml.html". CopyTo throws if that destination
                    // already exists.
                    var destino = Path.Combine(tempDiretorio, diretorio.Modulo + "_" + finfo.Name + ".html");
                    finfo.CopyTo(destino);
                }
            }

            tempResultado = Path.Combine(tempResultado, Guid.NewGuid() + ".zip");
            // The zip is left in temp_zip for the caller, and only the working folder is removed.
            ZipFile.CreateFromDirectory(tempDiretorio, tempResultado);
            Directory.Delete(tempDiretorio,true);

            return tempResultado;
        }

        private void ObtenhaArquivos(List<Diretorio> diretorios)
        {
            
            foreach (var diretorio in diretorios)
            {
                // Extension checks are case-sensitive, so "X.HTML" is skipped. Subfolders are not
                // searched.
                var arquivos = Directory.GetFiles(diretorio.Endereco, "*.*", SearchOption.TopDirectoryOnly).Where(s => s.EndsWith(".cshtml") || s.EndsWith(".html") || s.EndsWith(".htm")).ToList();
                diretorio.Arquivos = arquivos;
            }
        }

        private List<Diretorio> ObtenhaDiretorios(string cliente)
        {
            var complemento = Path.Combine("Arquivos\\email", cliente);
            // Module folders come first, and the portal folder, if present, is appended last.
            var retorno = ObtenhaUriDeModulos(complemento);
            ObtenhaDiretorioPortalDeEmail(complemento, retorno);
            return retorno;
        }

        private static void ObtenhaDiretorioPortalDeEmail(string complemento, List<Diretorio> diretorios)
        {
            var emailDiretorio = UtilitarioDeUri.ObtenhaCaminhoAbsoluto(complemento);
            if (Directory.Exists(emailDiretorio))
            {
                diretorios.Add(new Diretorio { Endereco = emailDiretorio, Modulo = "portal" });
            }
        }

        private List<Diretorio> ObtenhaUriDeModulos(string complemento)
        {
            var areasAbsolute = UtilitarioDeUri.ObtenhaCaminhoAbsoluto("\\Areas");
            // Areas subfolders without this client's email folder are dropped.
            var retorno = Directory.GetDirectories(areasAbsolute)
                             .Select(x => Path.Combine(x, complemento))
                             .Where(x => Directory.Exists(x))
                             .Select(x => new Diretorio { Endereco = x, Modulo = obtenhaModuloPorUri(x) }).ToList();
            return retorno;
        }

        private string obtenhaModuloPorUri(string path)
        {
            path = path.Replace('/', '\\');
            // The three removals strip cliente, email and Arquivos.
            // "C:\site\Areas\Cursos\Arquivos\email\acme" leaves "C:\site\Areas\Cursos", whose last
            // segment "Cursos" is the module.
            path = path.Remove(path.LastIndexOf(@"\", StringComparison.Ordinal));
            path = path.Remove(path.LastIndexOf(@"\", StringComparison.Ordinal));
            path = path.Remove(path.LastIndexOf(@"\", StringComparison.Ordinal));
            string retorno = path.Substring(path.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
            return retorno;
        }

        /// <summary>
        /// Working record for one template source folder: its absolute path, the module label used
        /// as a file-name prefix, and the matched files.
        /// </summary>
        private  class Diretorio
        {
            public string Endereco { get; set; }
            public string Modulo { get; set; }
            public List<string> Arquivos { get; set; }
        }

    }
}
