/*
 * Searches extracurricular institutions by a case-insensitive substring of their name and projects
 * them to TextId with the name as Text, ordered by text. DefineParameters stores the lowercased
 * term that Where uses.
 */
namespace LgEspecificacoes
{
    using Selsalio.Arquitetura.Specifications;
    using LgModel;
    using LgVModel;
    using System;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;


    public class InstituicaoExtracurricularTextIdPorTermoSpec : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<InstituicaoExtracurricular, TextId>
    {
        private string Termo { get; set; }

        public InstituicaoExtracurricularTextIdPorTermoSpec DefineParameters(string termo = "")
        {
            // The term is lowercased once, so the filter compares lowered names against it
            // directly.
            Termo = termo?.ToLower();
            return this;
        }

        /// <summary>
        /// Define a busca de acordo com o termo
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns>Consulta com a busca aplicada</returns>
        public override IQueryable<TextId> Where(IQueryable<InstituicaoExtracurricular> query)
        {
            // Only a null or empty term skips the filter. A term of " " still filters, keeping
            // only names that contain a space.
            if (!String.IsNullOrEmpty(Termo))
            {
                query = query.Where(instituicao => instituicao.Nome.ToLower().Contains(Termo));
            }

            // When no term is given, institutions with a null name are not excluded and project
            // with a null Text.
            var result = query.Select(instituicao => new TextId
            {
                Id = instituicao.Id,
                Text = instituicao.Nome
            });

            return result;
        }

        public override IOrderedQueryable<TextId> Order(IQueryable<TextId> query)
        {
            return query.OrderBy(x => x.Text);
        }
    }
}
