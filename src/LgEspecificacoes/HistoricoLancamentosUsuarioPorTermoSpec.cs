/*
 * Lists the distinct user ids that have history entries for one content item and content type, in
 * ascending order. DefinaPatametros stores the filters, turning the enum into its name and null
 * dates into DateTime.MinValue and MaxValue. Where narrows by content, an optional user list, the
 * logged-in user's visibility or own entries, and a DataTurma date range, then projects IdUsuario.
 */
namespace LgEspecificacoes
{
    using selsalio.infraestrutura.especificacoes;
    using LgModel;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;


    public class HistoricoLancamentosUsuarioPorTermoSpec : LgFullSelectSpecification<HistoricoLancamentos, int>
    {
        List<int> IdUsuarios;
        int? IdUsuarioLogado;
        int IdConteudo;
        bool EhAdmin;
        string TipoConteudo;
        DateTime? DataRegistroDe;
        DateTime? DataRegistroAte;

        public HistoricoLancamentosUsuarioPorTermoSpec DefinaPatametros(int idConteudo,
                                                                        LgEnumeradores.EnumTipoConteudoHistoricoLancamentos tipoConteudo,
                                                                        bool ehAdmin = false,
                                                                        int? idUsuarioLogado = null,
                                                                        List<int> idUsuarios = null,
                                                                        DateTime? dataInicial = null,
                                                                        DateTime? dataFinal = null)
        {
            EhAdmin = ehAdmin;
            IdUsuarioLogado = idUsuarioLogado;
            IdConteudo = idConteudo;
            // The enum is stored as its member name because Where compares it with the Acao text.
            TipoConteudo = tipoConteudo.ToString();
            // Null bounds become MinValue and MaxValue, which Where treats as no bound. For
            // example, a null dataInicial adds no lower date filter.
            DataRegistroDe = dataInicial ?? DateTime.MinValue;
            DataRegistroAte = dataFinal ?? DateTime.MaxValue;
            // A null list becomes empty, so Where can call Any without a null check and then skips
            // the user filter.
            IdUsuarios = (null == idUsuarios) ? new List<int>() : idUsuarios;
            return this;
        }

        public override IQueryable<int> Where(IQueryable<HistoricoLancamentos> query)
        {

            query = query.Where(historico => historico.Acao.Equals(TipoConteudo)
                                    && historico.IdConteudo == IdConteudo);


            if (IdUsuarios.Any())
            {
                query = query.Where(historico => IdUsuarios.Contains(historico.IdUsuario));
            }

            // A null, zero or negative logged-in user id skips visibility filtering entirely.
            if (IdUsuarioLogado != null && IdUsuarioLogado > 0)
            {

                // Admins see entries of the users listed for them in UsuarioLogadoPodeVer. Other
                // users see only the entries recorded with their own IdUsuarioLogado.
                if (EhAdmin)
                {
                    // The id is copied into a non-nullable local so the visibility filter compares
                    // int with int.
                    var idUsuarioLogado = (int)IdUsuarioLogado;

                    var visibilidades = Get<UsuarioLogadoPodeVer>();
                    visibilidades = visibilidades.Where(visibilidade => visibilidade.UsuarioLogadoId == idUsuarioLogado);

                    // This is an inner join, so entries of users with no visibility row for this
                    // admin are dropped. Repeated matches are absorbed by the final Distinct.
                    query = query.Join(visibilidades,
                                       lancamentos => lancamentos.IdUsuario,
                                       visibilidade => visibilidade.UsuarioId,
                                       (lancamentos, visibilidade) => lancamentos);
                }
                else
                {
                    query = query.Where(historico => historico.IdUsuarioLogado != null && historico.IdUsuarioLogado == IdUsuarioLogado);
                }
            }

            if (DataRegistroDe.HasValue && DataRegistroDe.Value > DateTime.MinValue)
            {
                // Once a lower bound is set, entries without a DataTurma are excluded.
                query = query.Where(historico => historico.DataTurma != null && historico.DataTurma >= DataRegistroDe);
            }

            if (DataRegistroAte.HasValue && DataRegistroAte.Value < DateTime.MaxValue)
            {
                query = query.Where(historico => historico.DataTurma != null && historico.DataTurma <= DataRegistroAte);
            }

            // Distinct makes each user id appear once, however many entries match.
            return query.Select(historico => historico.IdUsuario).Distinct();
        }


        public override IOrderedQueryable<int> Order(IQueryable<int> query)
        {
            return query.OrderBy(x => x);
        }

    }
}
