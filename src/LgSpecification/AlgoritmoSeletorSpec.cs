/*
 * Selects users who match target-audience rules. Rules are grouped by row number,
 * SeletorDeUsuarioSpec turns each row into a query, and the results of all rows are merged so that
 * each person appears once. AdicioneParametros must be called before Where, because Where walks
 * the rows it stores. Order sorts the result by person id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;
using Selsalio.Arquitetura.Factory;

namespace LgSpecification {
    
    public class AlgoritmoSeletorSpec : LgFullSelectSpecification<Usuario, VModelUsuario> {
        /// <summary>
        /// Because the lock object is static, Where calls are serialized across all instances.
        /// </summary>
        public static Object trava = new Object();
        /// <summary>
        /// This is a deferred LINQ sequence, so it is evaluated again each time Where runs.
        /// </summary>
        private IEnumerable<List<RegraDePublicoAlvo>> Linhas { get; set; }

        private int IdIdioma { get; set; }

        public AlgoritmoSeletorSpec AdicioneParametros(IEnumerable<RegraDePublicoAlvo> regras) {
            var regrasOrdenadas = regras.OrderBy(x => x.Linha);

            var linhasAgrupadasPorRegras = regrasOrdenadas.GroupBy(regra => regra.Linha);

            // Row 1 is dropped whenever any rule has another row. For example, rows {1,2,2,3} give
            // groups 2 and 3, while rows {1,1} keep group 1.
            var todasPrimeiraLinha = regras.All(regra => regra.Linha == 1);

            if (!todasPrimeiraLinha) {
                linhasAgrupadasPorRegras = linhasAgrupadasPorRegras.Where(linha => linha.Key != 1);
            }

            Linhas = linhasAgrupadasPorRegras.Select(linha => linha.ToList());
            // Falls back to the default language when there is no current language.
            IdIdioma = (IdiomaCorrente != null) ? IdiomaCorrente.Id : IdiomaPadrao.Id;

            return this;
        }

        public override IQueryable<VModelUsuario> Where(IQueryable<Usuario> query) {
            List<IQueryable<VModelUsuario>> usuariosProjetados;
            List<IQueryable<VModelUsuario>> todosUsuarios;
            IEnumerable<VModelUsuario> usuarios;

            lock (trava)
            {
                usuariosProjetados = new List<IQueryable<VModelUsuario>>();
                todosUsuarios = new List<IQueryable<VModelUsuario>>();

                foreach (var linha in Linhas)
                {
                    var regrasLinha = new List<RegraDePublicoAlvo>(linha);

                    var spec = SpecFactory.Create<SeletorDeUsuarioSpec>(base.Service);
                    var usuariosPorLinha = spec.AddParameters(regrasLinha).Where(query);

                    todosUsuarios.Add(usuariosPorLinha);
                }

                // Flattening the per-row queries as IEnumerable makes the merge and deduplication
                // run in memory.
                usuarios = todosUsuarios.SelectMany(x => x);

                if (usuarios != null)
                {
                    // Only the first entry for each IdPessoa is kept. A person matched by both row
                    // 2 and row 3 comes from row 2's results.
                    var idsUnicosDoUsuario = usuarios.GroupBy(usuario => usuario.IdPessoa)
                                       .Select(usuarioAgrupado => usuarioAgrupado.FirstOrDefault());

                    return idsUnicosDoUsuario.AsQueryable();
                }
            }

            return new List<VModelUsuario>().AsQueryable();
        }
        public override IOrderedQueryable<VModelUsuario> Order(IQueryable<VModelUsuario> query) {
            return query.OrderBy(x => x.IdPessoa);
        }
    }
}
