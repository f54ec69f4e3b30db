/*
 * Reads translated texts from GlobalizationResources, either by key or by text, in a requested
 * culture. Single-value lookups retry in Configuracoes.SiglaIdiomaPadrao when nothing is found.
 * List lookups retry only when List returns null, so an empty list comes back as is. Every list
 * query uses one page of int.MaxValue items.
 */
using Selsalio.Arquitetura.Services;
using LgModel;
using System.Collections.Generic;
using System.Linq;
using LgEntidades;
using LgEspecificacoes;
using LgUtilitarios;
using System.Web;
using LgUtil;
using Selsalio.Arquitetura.Model;
using selsalio.infraestrutura.especificacoes;

namespace LgInfraServico
{
    public class ResourceService : LgService<LgResource>
    {
        public string ObterValorPorNameECulture(string nome, string sigla)
        {
            // A missing row gives null through ?., which triggers the retry below. The result can
            // still be null if the default culture also lacks the key.
            string valor = this.FirstOrDefault(this.CreateSpec<ResourceSpecification>().DefinaPatametros(nome, string.Empty, sigla))?.Valor;

            if (valor == null)
            {
                valor = this.FirstOrDefault(this.CreateSpec<ResourceSpecification>().DefinaPatametros(nome, string.Empty, LgUtilitarios.Configuracoes.SiglaIdiomaPadrao))?.Valor;
            }
            return valor;
        }

        public List<LgResource> ObterValorPorNameECulture(List<string> nomes, string sigla)
        {
            // All keys in nomes are matched in one culture. Keys absent there are not filled in
            // from the default culture.
            var retorno = this.List(this.CreateSpec<ResourcesSpecification>().DefinaPatametros(nomes, new List<string>(), sigla), new LgPaginacao(0, true, int.MaxValue));
            if (retorno == null)
                retorno = this.List(this.CreateSpec<ResourcesSpecification>().DefinaPatametros(nomes, new List<string>(), LgUtilitarios.Configuracoes.SiglaIdiomaPadrao), new LgPaginacao(0, true, int.MaxValue));
            return retorno;
        }
        public List<LgResource> ObterNamePorValorECulture(List<string> valores, string sigla)
        {

            var retorno = this.List(this.CreateSpec<ResourcesSpecification>().DefinaPatametros(new List<string>(), valores, sigla), new LgPaginacao(0, true, int.MaxValue));
            if (retorno == null)
                retorno = this.List(this.CreateSpec<ResourcesSpecification>().DefinaPatametros(new List<string>(), valores, LgUtilitarios.Configuracoes.SiglaIdiomaPadrao), new LgPaginacao(0, true, int.MaxValue));
            return retorno;

        }

        public string ObterNamePorValorECulture(string valor, string sigla)
        {
            // Reverse lookup that finds the key whose text equals valor. With several matches, the
            // first row returned wins.
            string nome = this.FirstOrDefault(this.CreateSpec<ResourceSpecification>().DefinaPatametros(string.Empty, valor, sigla))?.Nome;

            if (nome == null)
            {
                nome = this.FirstOrDefault(this.CreateSpec<ResourceSpecification>().DefinaPatametros(string.Empty, valor, LgUtilitarios.Configuracoes.SiglaIdiomaPadrao))?.Nome;
            }
            return nome;
        }

        public List<LgResource> ObterTodosPorCulture()
        {
            // Always lists the default culture's resources, regardless of the current culture.
            LgPaginacao paginacao = new LgPaginacao(0, false, int.MaxValue); 
            var spec= CreateSpec<ResourceSpecification>();
            spec.DefinaPatametros(string.Empty, string.Empty, LgUtilitarios.Configuracoes.SiglaIdiomaPadrao);
            List<LgResource> retorno = List(spec, paginacao);
            return retorno;
        }
    }
}
