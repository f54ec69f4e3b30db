using Selsalio.Arquitetura.Specifications;
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    /// <summary>
    /// Especificação responsável por resgatar o nome de um usuário pelo idPessoa
    /// </summary>
    public class UsuarioNomePorIdSpec : LgFullSelectSpecification<Usuario, string>
    {
        /// <summary>
        /// Starts at zero until DefineParameters is called, so Where would then filter on IdPessoa
        /// 0.
        /// </summary>
        private int IdPessoa { get; set; }

        /// <summary>
        /// Define o critério de busca passando o id da pessoa que comporta o usuário desejado
        /// </summary>
        /// <param name="id">Id da pessoa que vinculada ao usuário desejado</param>
        public UsuarioNomePorIdSpec DefineParameters(int id)
        {
            // Returns this so the call can be chained with creating the spec.
            this.IdPessoa = id;
            return this;
        }

        /// <summary>
        /// Comporta a query para realizar a busca do nome do usuário
        /// </summary>
        /// <param name="query">Query com os filtros desejados</param>
        /// <returns>Nome do usuário</returns>
        public override IQueryable<string> Where(IQueryable<Usuario> query)
        {
            // Only the name is projected, so callers get a string and not the Usuario entity.
            return query.Where(x => x.IdPessoa == IdPessoa).Select(x=> x.Nome);
        }

        /// <summary>
        /// Define o order by
        /// </summary>
        /// <returns>Query que vai ser retornada</returns>
        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            // Orders the names alphabetically, so when several users share an IdPessoa the first
            // result is predictable.
            return query.OrderBy(x => x);
        }
    }
}
