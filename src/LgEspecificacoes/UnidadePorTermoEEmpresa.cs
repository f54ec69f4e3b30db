using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class UnidadePorTermoEEmpresa : LgFullSelectSpecification<Unidade, NomeIdRelacionamento>
    {
        string termo;
        List<int> empresas;
        List<int> idEsperado;
        List<int> cidades;
        List<int> estados;

        public UnidadePorTermoEEmpresa DefinaPatametros(string termo, List<int> empresas, List<int> idEsperado, List<int> cidades, List<int> estados)
        {
            this.termo = termo?.ToLower();
            this.empresas = empresas ?? new List<int>();
            this.idEsperado = idEsperado ?? new List<int>();
            this.cidades = cidades ?? new List<int>();
            this.estados = estados ?? new List<int>();

            return this;
        }

        public override IOrderedQueryable<NomeIdRelacionamento> Order(IQueryable<NomeIdRelacionamento> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
