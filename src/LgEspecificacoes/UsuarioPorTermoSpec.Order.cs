using Selsalio.Arquitetura.Specifications;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    /// <summary>
    /// Consulta que filtra usuários utilizando uma text/string informada como termo.
    /// </summary>
    public partial class UsuarioPorTermoSpec : LgSelectSpecification<Usuario, VMUsuarioBasico>
    {
        /// <summary>
        /// Ordena a query pelo nome do usuário
        /// </summary>
        /// <param name="query">Query com o filtro necessário </param>
        /// <returns> Query ordenada pelo nome </returns>
        public override IOrderedQueryable<VMUsuarioBasico> Order(IQueryable<VMUsuarioBasico> query)
        {
            // Sorting by name gives the filtered users a stable order, so the pages of one listing
            // do not overlap or skip users between requests.
            return query.OrderBy(usuario => usuario.Nome);
        }        
    }
}
