/*
 * Looks up Idioma rows. One lookup finds the row whose code matches the current culture name, such
 * as "pt-BR". The other returns the first row with no filter, used as the default.
 */
using System.Globalization;
using Selsalio.Arquitetura.Services;
using LgEntidades;
using selsalio.infraestrutura.especificacoes;

namespace LgInfraServico
{
    public class IdiomaService : LgService<Idioma>
    {
        public Idioma ObterIdiomaCorrente()
        {
            var sigla = CultureInfo.CurrentCulture.Name;
            return FirstOrDefault(CreateSpec<IdiomaCorrenteSpec>().DefinaPatametros(sigla));
        }

        public Idioma ObterIdiomaPadrao()
        {
            return FirstOrDefault();
        }
    }
}
