using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    /// <summary>
    /// Stores a role id and a language for the name, id, level and company projection.
    /// </summary>
    public class CargoPorNomeIdNivelEmpresaSpec : LgFullSelectSpecification<Cargo,NomeIdNivelEmpresa>
    {
        int IdCargo { get; set; }
        int IdIdioma { get; set; }

        public CargoPorNomeIdNivelEmpresaSpec DefinaPatametros(int id, int? idIdioma = null)
        {
            IdCargo = id;
            // With no language given, IdiomaPadraoId is used instead of the current language.
            IdIdioma = idIdioma.HasValue? idIdioma.Value : IdiomaPadraoId;
            return this;
        }

        public override IOrderedQueryable<NomeIdNivelEmpresa> Order(IQueryable<NomeIdNivelEmpresa> query)
        {
            return query.OrderBy(x =>  x.Id);
        }
    }
}
