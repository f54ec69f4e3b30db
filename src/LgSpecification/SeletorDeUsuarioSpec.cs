/*
 * Turns a list of audience rules (RegraDePublicoAlvo) into an Entity Framework query that selects
 * the users who match them. AddParameters must run first: it rebuilds every criteria list and
 * files each rule, by its entity type, into an id list, a search-term list or a plain value list.
 * Where then removes users whose status is Demitido or Nenhum, projects each remaining user
 * through a left join on VPosicao into VModelUsuario, and passes the query through one filter
 * method per criterion in a fixed sequence. A filter whose lists are empty returns the query
 * unchanged, and each applied filter narrows the result, so separate criteria combine as AND.
 * Order sorts by IdPessoa, and the queries stay deferred until the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;

namespace LgSpecification
{
    public class SeletorDeUsuarioSpec : LgFullSelectSpecification<Usuario, VModelUsuario>
    {

        #region Propriedades
        /// <summary>
        /// Language id used to choose translation rows in every name-based filter; set by
        /// AddParameters to the current language, or to the default one when there is none.
        /// </summary>
        private int IdIdioma { get; set; }

        /// <summary>
        /// Each criterion has a pair of lists: the Id list holds positive numeric rule values
        /// matched by key with Contains, so several ids of one kind act as OR; the Termo list holds
        /// every other value, used as a PATINDEX pattern, and several patterns of one kind must all
        /// match.
        /// </summary>
        private List<int> PublicosAlvoId { get; set; }
        private List<ItemParaPesquisa> PublicosAlvoTermo { get; set; }
        /// <summary>
        /// Hierarchy prefixes for target groups; the filter only uses them when exactly one was
        /// given.
        /// </summary>
        private List<string> PublicosAlvoInferiores { get; set; }

        private List<int> EmpresasId { get; set; }
        private List<ItemParaPesquisa> EmpresasTermo { get; set; }

        private List<int> NiveisDeCargoId { get; set; }
        private List<ItemParaPesquisa> NiveisDeCargoTermo { get; set; }

        private List<int> CargosId { get; set; }
        private List<ItemParaPesquisa> CargosTermo { get; set; }

        private List<int> CentroCustosId { get; set; }
        private List<ItemParaPesquisa> CentroCustosTermo { get; set; }

        private List<int> UnidadesId { get; set; }
        private List<ItemParaPesquisa> UnidadesTermo { get; set; }

        private List<int> DepartamentosId { get; set; }
        /// <summary>
        /// Department hierarchy prefixes; the filter reads only the first entry.
        /// </summary>
        private List<string> DepartamentoInferiores {get;set;}
        private List<ItemParaPesquisa> DepartamentosTermo { get; set; }

        private List<int> CidadesId { get; set; }
        private List<ItemParaPesquisa> CidadesTermo { get; set; }

        private List<int> EstadosId { get; set; }
        private List<ItemParaPesquisa> EstadosTermo { get; set; }

        private List<int> PaisesId { get; set; }
        private List<ItemParaPesquisa> PaisesTermo { get; set; }

        /// <summary>
        /// Profile values compared for exact equality against Usuario.Perfil.
        /// </summary>
        private List<string> PerfisDeUsuario { get; set; }

        /// <summary>
        /// Sex values compared against Usuario.Sexo, ignoring case.
        /// </summary>
        private List<string> Sexo { get; set; }

        /// <summary>
        /// Users to keep; this is applied as a restriction after all other filters, so it cannot
        /// bring back users the other criteria removed.
        /// </summary>
        private List<int> UsuariosSimId {get; set;}
        private List<ItemParaPesquisa> UsuariosSimTermo {get; set;}

        /// <summary>
        /// Users to drop, by id or by a pattern matched against name, login or registration number.
        /// </summary>
        private List<int> UsuariosNaoId {get; set;}
        private List<ItemParaPesquisa> UsuariosNaoTermo {get; set;}

        private List<int> OrgaoResponsavelId { get; set; }
        private List<ItemParaPesquisa> OrgaoResponsavelTermo { get; set; }

        /// <summary>
        /// Each item carries the comparison kind (from, until, period or days) and the raw text
        /// that DataAdmissaoFiltro parses.
        /// </summary>
        private List<ItemParaPesquisa> DataAdmissao { get; set; }

        #endregion Propriedades

        #region Add parâmetros
        /// <summary>
        /// Must be called before Where, because the filter methods read these lists without null
        /// checks. Returns this so it can be chained with the rest of the specification calls.
        /// </summary>
        public SeletorDeUsuarioSpec AddParameters(List<RegraDePublicoAlvo> regras)
        {
            IdIdioma = IdiomaCorrente != null ? IdiomaCorrente.Id : IdiomaPadrao.Id;

            // Every list is recreated here, so calling AddParameters again replaces the earlier
            // rules instead of adding to them.
            PublicosAlvoId = new List<int>();
            PublicosAlvoTermo = new List<ItemParaPesquisa>();
            PublicosAlvoInferiores = new List<string>();
            EmpresasId = new List<int>();
            EmpresasTermo = new List<ItemParaPesquisa>();
            NiveisDeCargoId = new List<int>();
            NiveisDeCargoTermo = new List<ItemParaPesquisa>();
            CargosId = new List<int>();
            CargosTermo = new List<ItemParaPesquisa>();
            UnidadesId = new List<int>();
            UnidadesTermo = new List<ItemParaPesquisa>();
            DepartamentosId = new List<int>();
            DepartamentoInferiores = new List<string>();
            DepartamentosTermo = new List<ItemParaPesquisa>();
            CidadesId = new List<int>();
            CidadesTermo = new List<ItemParaPesquisa>();
            EstadosId = new List<int>();
            EstadosTermo = new List<ItemParaPesquisa>();
            PaisesId = new List<int>();
            PaisesTermo = new List<ItemParaPesquisa>();
            PerfisDeUsuario = new List<string>();
            Sexo = new List<string>();
            UsuariosSimId = new List<int>();
            UsuariosSimTermo = new List<ItemParaPesquisa>();
            UsuariosNaoId = new List<int>();
            UsuariosNaoTermo = new List<ItemParaPesquisa>();
            OrgaoResponsavelId = new List<int>();
            OrgaoResponsavelTermo = new List<ItemParaPesquisa>();
            DataAdmissao = new List<ItemParaPesquisa>();
            CentroCustosId = new List<int>();
            CentroCustosTermo = new List<ItemParaPesquisa>();

            // Rule types with no case below are ignored and contribute no filter.
            foreach (var regra in regras)
            {
                switch (regra.Tipo)
                {
                    case EnumTipoDeEntidade.PublicoAlvo:
                        PreencherLista(PublicosAlvoId, PublicosAlvoTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.PublicosAlvoInferiores:
                        PreencherListaHierarquia(PublicosAlvoInferiores, regra.NomeValor);
                        break;
                    case EnumTipoDeEntidade.Empresa:
                        PreencherLista(EmpresasId, EmpresasTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.Unidade:
                        PreencherLista(UnidadesId, UnidadesTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.Departamento:
                        PreencherLista(DepartamentosId, DepartamentosTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.DepartamentosInferiores:
                        PreencherListaHierarquia(DepartamentoInferiores, regra.NomeValor);
                        break;
                    case EnumTipoDeEntidade.NivelDeCargo:
                        PreencherLista(NiveisDeCargoId, NiveisDeCargoTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.Cargo:
                        PreencherLista(CargosId, CargosTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.CentroCusto:
                        PreencherLista(CentroCustosId, CentroCustosTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.Pais:
                        PreencherLista(PaisesId, PaisesTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.Estado:
                        PreencherLista(EstadosId, EstadosTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.Cidade:
                        PreencherLista(CidadesId, CidadesTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.DataAdmissao:
                        // Admission-date rules keep the raw Valor, not NomeValor, together with
                        // the comparison kind, because the value is parsed later as a date, a day
                        // count or a period.
                        DataAdmissao.Add(new ItemParaPesquisa(regra.TipoDeValor, regra.Valor));
                        break;
                    case EnumTipoDeEntidade.PerfilDeUsuario:
                        // Profile and sex values are stored as given, without the numeric id split
                        // that PreencherLista performs.
                        PerfisDeUsuario.Add(regra.NomeValor);
                        break;
                    case EnumTipoDeEntidade.UsuarioIncluir:
                        PreencherLista(UsuariosSimId, UsuariosSimTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.UsuarioExcluir:
                        PreencherLista(UsuariosNaoId, UsuariosNaoTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                    case EnumTipoDeEntidade.Sexo:
                        Sexo.Add(regra.NomeValor);
                        break;
                    case EnumTipoDeEntidade.OrgaoResponsavel:
                        PreencherLista(OrgaoResponsavelId, OrgaoResponsavelTermo, regra.NomeValor, regra.TipoDeValor);
                        break;
                }
            }
            return this;
        }
        #endregion Add parâmetros

        #region Gerar Query
        /// <summary>
        /// The dismissal filter must run on Usuario before PreencherPosicao projects to
        /// VModelUsuario, since Status is not carried in the projection. The filters after that
        /// only add Where clauses or joins; none widens the set.
        /// </summary>
        public override IQueryable<VModelUsuario> Where(IQueryable<Usuario> query_)
        {
            query_ = RemoverDemitidos(query_);
            var query = PreencherPosicao(query_);
            query = PublicoAlvo(query);
            query = PublicoAlvoInferiores(query);
            query = Empresa(query);
            query = EmpresaCargoNivel(query);
            query = Cargo(query);
            query = CentroCusto(query);
            // Departamento runs before Departamentoinferiores, so when both are given a user must
            // satisfy the department ids or terms and also sit under the hierarchy prefix.
            query = Departamento(query);
            query = Departamentoinferiores(query);
            query = Unidade(query);
            query = OrgaoResponsavel(query);
            query = Pais(query);
            query = Estado(query);
            query = Cidade(query);
            query = PerfilDeUsuario(query);
            // Inclusion and exclusion run after all attribute filters: a listed user is kept only
            // if they also passed every earlier criterion.
            query = UsuariosSim_(query);
            query = UsuariosNao_(query);
            query = Sexo_(query);
            // Admission-date filtering runs last and joins Usuario again to reach DataAdmissao.
            query = DataAdmissaoFiltro(query);
            return query;
        }

        /// <summary>
        /// Sorting by IdPessoa gives a stable order for callers that page the result.
        /// </summary>
        public override IOrderedQueryable<VModelUsuario> Order(IQueryable<VModelUsuario> query)
        {

            return query.OrderBy(x => x.IdPessoa);
        }
        #endregion

        #region Métodos de apoio
        /// <summary>
        /// Holds one search term with the comparison kind from its rule; the filters skip Diferente
        /// and use every other kind as a PATINDEX pattern.
        /// </summary>
        protected class ItemParaPesquisa
        {
            public EnumTipoDeValorDePublicoAlvo TipoValor { get; private set; }
            public string Valor { get; private set; }

            public ItemParaPesquisa(EnumTipoDeValorDePublicoAlvo tipoValor, string valor)
            {
                TipoValor = tipoValor;
                Valor = valor;
            }
        }

        /// <summary>
        /// Sorts a rule value into the id list or the term list. Example: "42" parses to 42 and
        /// goes to listaDeIds; "0", "-5" and "%Sales%" fail the positive test and become terms with
        /// tipoValor.
        /// </summary>
        private void PreencherLista(List<int> listaDeIds, List<ItemParaPesquisa> listaDeTermos, string valorDaRegra, EnumTipoDeValorDePublicoAlvo tipoValor)
        {
            int valorInt = 0;
            // On a failed parse TryParse leaves valorInt at 0, which sends the value to the term
            // list.
            int.TryParse(valorDaRegra, out valorInt);
            if (valorInt > 0)
            {
                listaDeIds.Add(valorInt);
            }
            else
                listaDeTermos.Add(new ItemParaPesquisa(tipoValor, valorDaRegra));
        }

        /// <summary>
        /// Hierarchy values are only appended; the filter methods decide how many of them are used.
        /// </summary>
        private void PreencherListaHierarquia(List<string> listaString, string valorDaRegra)
        {
            listaString.Add(valorDaRegra);
        }

        #endregion Métodos de apoio

        #region Métodos para gerar query
        /// <summary>
        /// The left join keeps users whose IdPosicao has no VPosicao row; for them IdCargo,
        /// IdCentroCusto, IdDepartamento and IdEmpresa are null, so any later filter that tests
        /// those fields drops them.
        /// </summary>
        private IQueryable<VModelUsuario> PreencherPosicao(IQueryable<Usuario> query)
        {
            var queryPosicao = Get<VPosicao>();
            var result = from usuario in query
                         join posicao in queryPosicao on usuario.IdPosicao equals posicao.IdPosicao into Posicao
                         from VPosicao in Posicao.DefaultIfEmpty()
                         select new VModelUsuario()
                         {
                             IdPessoa = usuario.IdPessoa,
                             IdPosicao = usuario.IdPosicao,
                             IdCargo = VPosicao != null ? VPosicao.IdCargo : default(int?),
                             IdCentroCusto = VPosicao != null && VPosicao.CentroCusto != null ? VPosicao.IdCentroCusto : default(int?),
                             IdDepartamento = VPosicao != null ? VPosicao.IdDepartamento : default(int?),
                             IdEmpresa = VPosicao != null ? VPosicao.IdEmpresa : default(int?),
                         };

            return result;
        }

        /// <summary>
        /// Keeps users with at least one open link (DataFinal null) to a listed target group that
        /// is active and not deleted.
        /// </summary>
        private IQueryable<VModelUsuario> PublicoAlvo(IQueryable<VModelUsuario> query)
        {
            if (PublicosAlvoId.Any())
            {
                var queryRegras = Get<UsuarioPublicoAlvo>();
                var queryPublicos = Get<PublicoAlvo>();
                // Distinct is needed because a user linked to two listed groups would otherwise
                // appear once per matching link.
                query = (from param in query
                         join usuarioPublicoAlvo in queryRegras on param.IdPessoa equals usuarioPublicoAlvo.IdUsuario
                         join publico in queryPublicos on usuarioPublicoAlvo.IdPublicoAlvo equals publico.Id
                         where usuarioPublicoAlvo.DataFinal == null && PublicosAlvoId.Contains(usuarioPublicoAlvo.IdPublicoAlvo)
                         && publico.Ativo && !publico.Excluido
                         select param).Distinct();
            }
            return query;
        }

        /// <summary>
        /// Like PublicoAlvo, but matches groups whose Hierarquia string starts with the given
        /// prefix instead of by id, so the group holding that prefix and any group whose hierarchy
        /// extends it both count.
        /// </summary>
        private IQueryable<VModelUsuario> PublicoAlvoInferiores(IQueryable<VModelUsuario> query)
        {
            // With zero prefixes, or with two or more, this filter adds no restriction.
            if (PublicosAlvoInferiores.Any() && PublicosAlvoInferiores.Count == 1)
            {
                var queryRegras = Get<UsuarioPublicoAlvo>();
                var queryPublicos = Get<PublicoAlvo>();
                var hierarquiaPublicoAlvo = PublicosAlvoInferiores.First();
                query = (from param in query
                         join usuarioPublicoAlvo in queryRegras on param.IdPessoa equals usuarioPublicoAlvo.IdUsuario
                         join publico in queryPublicos on usuarioPublicoAlvo.IdPublicoAlvo equals publico.Id
                         where usuarioPublicoAlvo.DataFinal == null && publico.Hierarquia.StartsWith(hierarquiaPublicoAlvo)
                         && publico.Ativo && !publico.Excluido
                         select param).Distinct();
            }
            return query;
        }

        /// <summary>
        /// Company filter: ids are matched against the projected IdEmpresa, terms against the
        /// company's translated name.
        /// </summary>
        private IQueryable<VModelUsuario> Empresa(IQueryable<VModelUsuario> query)
        {
            if (EmpresasId.Any())
            {
                // Users with no position or no company are dropped here, since IdEmpresa is null
                // for them.
                query = query.Where(usuario => usuario.IdPosicao != null && usuario.IdEmpresa != null &&
                    EmpresasId.Contains((int)usuario.IdEmpresa));
            }

            // When both ids and terms are present, this branch builds on the id-filtered query, so
            // a user must satisfy both.
            if (EmpresasTermo.Any())
            {
                var queryEmpresaTraducao = Get<EmpresaTraducao>();
                // The inner join on the translation in IdIdioma drops users whose company has no
                // name in that language, even if every term turns out to be Diferente.
                var queryEmpresa = from model in query
                                   join traducao in queryEmpresaTraducao on model.IdEmpresa equals traducao.IdEmpresa
                                   where model.IdPosicao != null && traducao.IdIdioma == IdIdioma
                                   select new { usuario = model, traducao = traducao };

                // Each term adds its own Where, so the translated name must match all patterns.
                // Example: terms "%Alfa%" and "%Brasil%" keep "Alfa Brasil Ltda" but drop "Alfa
                // Chile".
                foreach (var termo in EmpresasTermo)
                {
                    switch (termo.TipoValor)
                    {
                        // Diferente terms are skipped and add no condition.
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            // PatIndex returns the 1-based start of the first match of a SQL
                            // LIKE-style pattern, or 0 when there is none. Without wildcards the
                            // pattern must match the whole name, so "Alfa" matches only a name
                            // equal to it, while "%Alfa%" matches any name containing it.
                            queryEmpresa = queryEmpresa.Where(x => SqlFunctions.PatIndex(termo.Valor, x.traducao.Nome) > 0);
                            break;
                    }
                }
                // The translation join can yield more than one row for a user, so Distinct
                // restores one row per user.
                query = queryEmpresa.Select(x => x.usuario).Distinct();
            }

            return query;
        }

        /// <summary>
        /// Both branches read the job level from the position itself; the term branch keeps the
        /// employee if that level has a matching translated name.
        /// </summary>
        private IQueryable<VModelUsuario> EmpresaCargoNivel(IQueryable<VModelUsuario> query)
        {
            // The id branch joins VPosicao again to reach IdNivelDeCargo and has no Distinct;
            // users without a position or level are dropped by the inner joins.
            if (NiveisDeCargoId.Any())
            {
                var queryCargoCarreira = Get<VPosicao>();
                var queryCargo = Get<NivelDeCargo>();

                query = from model in query
                        join dadosPosicao in queryCargoCarreira on model.IdPosicao equals dadosPosicao.IdPosicao
                        join empresaCargoNivel in queryCargo on dadosPosicao.IdNivelDeCargo equals empresaCargoNivel.Id
                        where model.IdPosicao != null && NiveisDeCargoId.Contains(empresaCargoNivel.Id)
                        select model;
            }
            if (NiveisDeCargoTermo.Any())
            {
                var queryCargo = Get<NivelDeCargo>();
                var queryCargoTraducao = Get<T_NivelDeCargoTraducao>();
                // The translation is joined through IdEmpresaCargoNivel and restricted to IdIdioma
                // before the patterns are applied.
                var queryNivelDeCargo = from model in query
                                        join dadosPosicao in Get<VPosicao>() on model.IdPosicao equals dadosPosicao.IdPosicao
                                        join empresaCargoNivel in queryCargo on dadosPosicao.IdNivelDeCargo equals empresaCargoNivel.Id
                                        join traducao in queryCargoTraducao on empresaCargoNivel.Id equals traducao.IdEmpresaCargoNivel
                                        where model.IdPosicao != null && traducao.IdIdioma == IdIdioma
                                        select new { usuario = model, traducao = traducao };

                foreach (var termo in NiveisDeCargoTermo)
                {
                    switch (termo.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            queryNivelDeCargo = queryNivelDeCargo.Where(x => SqlFunctions.PatIndex(termo.Valor, x.traducao.Nome) > 0);
                            break;
                    }
                }
                // Distinct collapses the extra rows the three joins can produce.
                query = queryNivelDeCargo.Select(x => x.usuario).Distinct();
            }
            return query;
        }

        /// <summary>
        /// Same id-then-term pattern as Empresa, using the job id from the projected position and
        /// the T_CargoTraducao names.
        /// </summary>
        private IQueryable<VModelUsuario> Cargo(IQueryable<VModelUsuario> query)
        {
            if (CargosId.Any())
            {
                query = query.Where(usuario => usuario.IdPosicao != null && usuario.IdCargo != null && CargosId.Contains((int)usuario.IdCargo));
            }

            if (CargosTermo.Any())
            {
                var queryTraducao = Get<T_CargoTraducao>();
                var queryCargo = from usuario in query
                                 join traducao in queryTraducao on usuario.IdCargo equals traducao.IdCargo
                                 where usuario.IdPosicao != null && usuario.IdCargo != null && traducao.IdIdioma == IdIdioma
                                 select new { usuario = usuario, traducao = traducao };

                foreach (var termo in CargosTermo)
                {
                    switch (termo.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            queryCargo = queryCargo.Where(x => SqlFunctions.PatIndex(termo.Valor, x.traducao.Nome) > 0);
                            break;
                    }
                }
                query = queryCargo.Select(x => x.usuario).Distinct();
            }
            return query;
        }

        /// <summary>
        /// Same pattern for cost centers; ids rely on IdCentroCusto, which is null when the
        /// position has no CentroCusto.
        /// </summary>
        private IQueryable<VModelUsuario> CentroCusto(IQueryable<VModelUsuario> query)
        {
            if (CentroCustosId.Any())
            {
                query = query.Where(usuario => usuario.IdPosicao != null && usuario.IdCentroCusto != null &&
                    CentroCustosId.Contains((int)usuario.IdCentroCusto));
            }

            if (CentroCustosTermo.Any())
            {
                var queryTraducao = Get<T_CentroCustoTraducao>();
                var queryCargo = from usuario in query
                                 join traducao in queryTraducao on usuario.IdCentroCusto equals traducao.IdCentroCusto
                                 where usuario.IdPosicao != null && usuario.IdCentroCusto != null && traducao.IdIdioma == IdIdioma
                                 select new { usuario = usuario, traducao = traducao };

                foreach (var termo in CentroCustosTermo)
                {
                    switch (termo.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            queryCargo = queryCargo.Where(x => SqlFunctions.PatIndex(termo.Valor, x.traducao.Nome) > 0);
                            break;
                    }
                }
                query = queryCargo.Select(x => x.usuario).Distinct();
            }
            return query;
        }

        /// <summary>
        /// Keeps users whose position's HierarquiaDepartamento starts with the first stored prefix,
        /// which selects that department and those beneath it. The inner join drops users with no
        /// position row.
        /// </summary>
        private IQueryable<VModelUsuario> Departamentoinferiores(IQueryable<VModelUsuario> query)
        {
            if (DepartamentoInferiores.Any())
            {
                var queryCargoCarreira = Get<VPosicao>();
                var depNiveisInferiores = DepartamentoInferiores.First();
                query = from usuario in query
                       join posicao in queryCargoCarreira on usuario.IdPosicao equals posicao.IdPosicao
                       where posicao.HierarquiaDepartamento.StartsWith(depNiveisInferiores)
                       select usuario;
            }
            return query;
        }

        /// <summary>
        /// Same id-then-term pattern for departments, using IdDepartamento from the projection and
        /// the T_DepartamentoTraducao names.
        /// </summary>
        private IQueryable<VModelUsuario> Departamento(IQueryable<VModelUsuario> query)
        {
            if (DepartamentosId.Any())
            {
                query = query.Where(usuario => usuario.IdPosicao != null && usuario.IdDepartamento != null &&
                    DepartamentosId.Contains((int)usuario.IdDepartamento));
            }

            if (DepartamentosTermo.Any())
            {
                var queryTraducao = Get<T_DepartamentoTraducao>();
                var queryDepartamento = from usuario in query
                                        join traducao in queryTraducao on usuario.IdDepartamento equals traducao.IdDepartamento
                                        where usuario.IdPosicao != null && usuario.IdDepartamento != null && traducao.IdIdioma == IdIdioma
                                        select new { usuario = usuario, traducao = traducao };

                foreach (var termo in DepartamentosTermo)
                {
                    switch (termo.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            queryDepartamento = queryDepartamento.Where(x => SqlFunctions.PatIndex(termo.Valor, x.traducao.Nome) > 0);
                            break;
                    }
                }
                query = queryDepartamento.Select(x => x.usuario).Distinct();
            }
            return query;
        }

        /// <summary>
        /// The business unit is not in VModelUsuario, so both branches join Usuario again by
        /// IdPessoa to read IdEmpresaUnidade; users without a unit are dropped.
        /// </summary>
        private IQueryable<VModelUsuario> Unidade(IQueryable<VModelUsuario> query)
        {
            if (UnidadesId.Any())
            {
                var queryUsuario = Get<Usuario>();
                query = (from param in query
                         join usuarios in queryUsuario on param.IdPessoa equals usuarios.IdPessoa
                         where usuarios.IdEmpresaUnidade != null && UnidadesId.Contains((int)usuarios.IdEmpresaUnidade)
                         select param);
            }

            if (UnidadesTermo.Any())
            {
                var queryUsuario = Get<Usuario>();
                var queryTraducao = Get<T_UnidadeTraducao>();
                // Names come from T_UnidadeTraducao in the current language; the patterns then
                // work as in Empresa.
                var queryUnidade = from usuario in query
                                   join usuarios in queryUsuario on usuario.IdPessoa equals usuarios.IdPessoa
                                   join traducao in queryTraducao on usuarios.IdEmpresaUnidade equals traducao.IdEmpresaUnidade
                                   where usuarios.IdEmpresaUnidade != null && traducao.IdIdioma == IdIdioma
                                   select new { usuario = usuario, traducao = traducao };

                foreach (var termo in UnidadesTermo)
                {
                    switch (termo.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            queryUnidade = queryUnidade.Where(x => SqlFunctions.PatIndex(termo.Valor, x.traducao.Nome) > 0);
                            break;
                    }
                }
                query = queryUnidade.Select(x => x.usuario).Distinct();
            }
            return query;
        }
        /// <summary>
        /// Same structure as Unidade, reading IdOrgaoResponsavel from Usuario.
        /// </summary>
        private IQueryable<VModelUsuario> OrgaoResponsavel(IQueryable<VModelUsuario> query)
        {
            if (OrgaoResponsavelId.Any())
            {
                var queryUsuario = Get<Usuario>();
                query = (from param in query
                         join usuarios in queryUsuario on param.IdPessoa equals usuarios.IdPessoa
                         where usuarios.IdOrgaoResponsavel != null && OrgaoResponsavelId.Contains((int)usuarios.IdOrgaoResponsavel)
                         select param);
            }

            if (OrgaoResponsavelTermo.Any())
            {
                var queryUsuario = Get<Usuario>();
                var queryTraducao = Get<T_OrgaoResponsavelTraducao>();
                var queryUnidade = from usuario in query
                                   join usuarios in queryUsuario on usuario.IdPessoa equals usuarios.IdPessoa
                                   join traducao in queryTraducao on usuarios.IdOrgaoResponsavel equals traducao.IdOrgaoResponsavel
                                   where usuarios.IdOrgaoResponsavel != null && traducao.IdIdioma == IdIdioma
                                   select new { usuario = usuario, traducao = traducao };

                foreach (var termo in OrgaoResponsavelTermo)
                {
                    switch (termo.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            // Here the pattern is matched against the translation's Descricao, not
                            // against a Nome field.
                            queryUnidade = queryUnidade.Where(x => SqlFunctions.PatIndex(termo.Valor, x.traducao.Descricao) > 0);
                            break;
                    }
                }
                query = queryUnidade.Select(x => x.usuario).Distinct();
            }
            return query;
        }

        /// <summary>
        /// Country comes from Usuario.IdPais, so this is the user's own country and not one derived
        /// from the unit.
        /// </summary>
        private IQueryable<VModelUsuario> Pais(IQueryable<VModelUsuario> query)
        {
            if (PaisesId.Any())
            {
                var queryUsuario = Get<Usuario>();
                query = (from param in query
                         join usuarios in queryUsuario on param.IdPessoa equals usuarios.IdPessoa
                         where PaisesId.Contains((int)usuarios.IdPais)
                         select param);
            }

            if (PaisesTermo.Any())
            {
                var queryUsuario = Get<Usuario>();
                var queryTraducao = Get<PaisTraducao>();
                // The term branch needs a country translation row in IdIdioma; users without a
                // country or without that translation are dropped.
                var queryPais = from param in query
                                join usuarios in queryUsuario on param.IdPessoa equals usuarios.IdPessoa
                                join traducao in queryTraducao on usuarios.IdPais equals traducao.IdPais
                                where usuarios.IdPais != null && traducao.IdIdioma == IdIdioma
                                select new { retorno = param, traducao = traducao };

                foreach (var termo in PaisesTermo)
                {
                    switch (termo.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            queryPais = queryPais.Where(x => SqlFunctions.PatIndex(termo.Valor, x.traducao.Nome) > 0);
                            break;
                    }
                }
                query = queryPais.Select(x => x.retorno).Distinct();
            }
            return query;
        }

        /// <summary>
        /// The state is derived from the user's business unit: Usuario, then Unidade, then Cidade,
        /// then Estado. Users with no unit, or whose unit has no city, fall out of the inner joins.
        /// </summary>
        private IQueryable<VModelUsuario> Estado(IQueryable<VModelUsuario> query)
        {
            if (EstadosId.Any() || EstadosTermo.Any())
            {
                var queryUsuario = Get<Usuario>();
                var queryUnidade = Get<Unidade>();
                var queryCidade = Get<Cidade>();
                var queryEstado = Get<Estado>();
                var result = query
                .Join(queryUsuario, parametro => parametro.IdPessoa, usuario => usuario.IdPessoa, (parametro, usuario) => new { modelUsuario = parametro, usuario = usuario })
                .Join(queryUnidade, filtro => filtro.usuario.IdEmpresaUnidade, unidade => unidade.Id, (filtro, unidade) => new { filtro = filtro, unidade = unidade })
                .Join(queryCidade, param => param.unidade.IdCidade, cidade => cidade.Id, (param, cidade) => new { param = param, cidade = cidade })
                .Join(queryEstado, retorno => retorno.cidade.IdEstado, estado => estado.Id, (retorno, estado) => new { retorno = retorno, estado = estado })
                .Where(x => x.retorno.param.unidade.IdCidade != null);

                // Ids and terms apply to the same joined query, so when both are present a user's
                // state must be in the id list and match every pattern.
                if (EstadosId.Any())
                {
                    result = result.Where(x => EstadosId.Contains(x.estado.Id));
                }

                if (EstadosTermo.Any())
                {

                    foreach (var termo in EstadosTermo)
                    {
                        switch (termo.TipoValor)
                        {
                            case EnumTipoDeValorDePublicoAlvo.Diferente:
                                break;
                            default:
                                result = result.Where(x => SqlFunctions.PatIndex(termo.Valor, x.estado.Nome) > 0);
                                break;
                        }
                    }
                }

                // The result goes back to VModelUsuario through the nested anonymous types, with
                // Distinct removing repeated rows.
                query = result.Select(x => x.retorno.param.filtro.modelUsuario).Distinct();

            }
            return query;
        }

        /// <summary>
        /// The city is taken from the user's business unit, not from a field on the user, through
        /// Usuario, Unidade and Cidade joins.
        /// </summary>
        private IQueryable<VModelUsuario> Cidade(IQueryable<VModelUsuario> query)
        {
            if (CidadesId.Any() || CidadesTermo.Any())
            {
                var queryUsuario = Get<Usuario>();
                var queryUnidade = Get<Unidade>();
                var queryCidade = Get<Cidade>();
                var queryPais = query
                .Join(queryUsuario, parametro => parametro.IdPessoa, usuario => usuario.IdPessoa, (parametro, usuario) => new { modelUsuario = parametro, usuario = usuario })
                .Join(queryUnidade, filtro => filtro.usuario.IdEmpresaUnidade, unidade => unidade.Id, (filtro, unidade) => new { filtro = filtro, unidade = unidade })
                .Join(queryCidade, retorno => retorno.unidade.IdCidade, cidade => cidade.Id, (retorno, cidade) => new { retorno = retorno, cidade = cidade })
                .Where(x => x.retorno.unidade.IdCidade != null);

                if (CidadesId.Any())
                {
                    queryPais = queryPais.Where(x => CidadesId.Contains(x.cidade.Id));
                    // The id branch assigns query without Distinct; if terms also exist, the next
                    // branch replaces query with a version that keeps the id condition and adds
                    // the patterns.
                    query = queryPais.Select(x => x.retorno.filtro.modelUsuario);
                }

                if (CidadesTermo.Any())
                {
                    foreach (var termo in CidadesTermo)
                    {
                        switch (termo.TipoValor)
                        {
                            case EnumTipoDeValorDePublicoAlvo.Diferente:
                                break;
                            default:
                                queryPais = queryPais.Where(x => SqlFunctions.PatIndex(termo.Valor, x.cidade.Nome) > 0);
                                break;
                        }
                    }
                    // Reached only when terms exist; it reuses queryPais, which already carries
                    // any city id filter.
                    query = queryPais.Select(x => x.retorno.filtro.modelUsuario).Distinct();
                }
            }
            return query;
        }

        /// <summary>
        /// Keeps users whose Perfil equals one of the stored values; no pattern matching applies
        /// here.
        /// </summary>
        private IQueryable<VModelUsuario> PerfilDeUsuario(IQueryable<VModelUsuario> query)
        {
            if (PerfisDeUsuario.Any())
            {
                var queryUsuario = Get<Usuario>();
                query = (from param in query
                         join usuario in queryUsuario on param.IdPessoa equals usuario.IdPessoa
                         where PerfisDeUsuario.Contains(usuario.Perfil)
                         select param);
            }
            return query;
        }

        /// <summary>
        /// The join keeps only users with an admission date, so any date rule removes users whose
        /// DataAdmissao is empty, even when its kind has no case below.
        /// </summary>
        private IQueryable<VModelUsuario> DataAdmissaoFiltro(IQueryable<VModelUsuario> query)
        {
            if (DataAdmissao.Any())
            {
                var queryUsuario = Get<Usuario>();
                var queryJoin = query.Join(queryUsuario, param => param.IdPessoa, usuario => usuario.IdPessoa, (param, usuario) => new JoinUser()
                {
                    VMUser = param,
                    User = usuario
                })
                    .Where(join => join.User.DataAdmissao.HasValue);
                // Each rule adds its own condition, so the rules combine as AND; two "from" rules
                // keep the later date as the effective bound.
                foreach (var regra in DataAdmissao)
                {
                    switch (regra.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.ApartirData:
                            queryJoin = FiltrarApartirDaData(queryJoin, regra);
                            break;
                        case EnumTipoDeValorDePublicoAlvo.Periodo:
                            queryJoin = FiltrarDataPorPeriodo(queryJoin, regra);
                            break;
                        case EnumTipoDeValorDePublicoAlvo.AnteriorData:
                            queryJoin = FiltrarAnteriorData(queryJoin, regra);
                            break;
                        case EnumTipoDeValorDePublicoAlvo.Dias:
                            queryJoin = FiltrarPorTempo(queryJoin, regra);
                            break;
                    }
                    // Reassigned on each pass so that query always reflects every condition
                    // applied so far.
                    query = queryJoin.Select(x => x.VMUser);
                }
            }
            return query;
        }

       
        /// <summary>
        /// Keeps admissions on or after the parsed instant. DateTime.Parse uses the current culture
        /// and throws FormatException when Where builds the query if the text is not a date.
        /// </summary>
        private IQueryable<JoinUser> FiltrarApartirDaData(IQueryable<JoinUser> query, ItemParaPesquisa regra)
        {
            var data = DateTime.Parse(regra.Valor);
            return query.Where(join => join.User.DataAdmissao >= data);
        }

        /// <summary>
        /// Keeps admissions on or before the parsed instant; a value with no time part parses as
        /// midnight of that day.
        /// </summary>
        private IQueryable<JoinUser> FiltrarAnteriorData(IQueryable<JoinUser> query, ItemParaPesquisa regra)
        {
            DateTime data = DateTime.Parse(regra.Valor);
            return query.Where(join => join.User.DataAdmissao <= data);
        }

        /// <summary>
        /// Keeps users admitted at least dias days ago. Example: with dias = 90, a user admitted
        /// 100 days ago has admission + 90 equal to ten days ago, which is not after now, so they
        /// stay; a user admitted 30 days ago is dropped. int.Parse throws on text that is not a
        /// whole number.
        /// </summary>
        private IQueryable<JoinUser> FiltrarPorTempo(IQueryable<JoinUser> query, ItemParaPesquisa regra)
        {
            int dias = int.Parse(regra.Valor);
            return query.Where(join => DbFunctions.AddDays(join.User.DataAdmissao, dias) <= DateTime.Now);
        }

        /// <summary>
        /// Expects two dates separated by an uppercase 'A', and both bounds are inclusive. Text
        /// with no 'A' gives a single part, so reading periodo[1] throws IndexOutOfRangeException;
        /// parts after the second are ignored.
        /// </summary>
        private IQueryable<JoinUser> FiltrarDataPorPeriodo(IQueryable<JoinUser> query, ItemParaPesquisa regra)
        {
            var periodo = regra.Valor.Split('A');
            DateTime dataInicio = DateTime.Parse(periodo[0]);
            DateTime datafim = DateTime.Parse(periodo[1]);
            return query.Where(join => join.User.DataAdmissao >= dataInicio && join.User.DataAdmissao <= datafim);
        }

        /// <summary>
        /// Ids restrict the result to the listed users; they do not add users the earlier filters
        /// removed.
        /// </summary>
        private IQueryable<VModelUsuario> UsuariosSim_(IQueryable<VModelUsuario> query)
        {
            if (UsuariosSimId.Any())
            {
                query = query.Where(x => UsuariosSimId.Contains(x.IdPessoa)).Select(x => x);
            }
            if (UsuariosSimTermo.Any())
            {
                var queryUsuario = Get<Usuario>();
                var _query = query
                .Join(queryUsuario, param => param.IdPessoa, usuario => usuario.IdPessoa, (param, usuarios) => new
                {
                    modelUsuario = param,
                    usuarios = usuarios
                });

                foreach (var termo in UsuariosSimTermo)
                {
                    switch (termo.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            // A term keeps a user when the pattern matches at least one of Nome,
                            // Login or Matricula; several terms must all be satisfied.
                            _query = _query.Where(x =>
                            SqlFunctions.PatIndex(termo.Valor, x.usuarios.Nome) > 0 ||
                            SqlFunctions.PatIndex(termo.Valor, x.usuarios.Login) > 0 ||
                            SqlFunctions.PatIndex(termo.Valor, x.usuarios.Matricula) > 0);
                            break;
                    }
                }
                query = _query.Select(x => x.modelUsuario).Distinct();
            }
            return query;
        }

        /// <summary>
        /// Ids remove the listed users from whatever the earlier filters left.
        /// </summary>
        private IQueryable<VModelUsuario> UsuariosNao_(IQueryable<VModelUsuario> query)
        {
            if (UsuariosNaoId.Any())
            {
                query = query.Where(x => !UsuariosNaoId.Contains(x.IdPessoa)).Select(x => x);
            }
            if (UsuariosNaoTermo.Any())
            {
                var queryUsuario = Get<Usuario>();
                var _query = query
                .Join(queryUsuario, param => param.IdPessoa, usuario => usuario.IdPessoa, (param, usuarios) => new
                {
                    modelUsuario = param,
                    usuarios = usuarios
                });

                foreach (var termo in UsuariosNaoTermo)
                {
                    switch (termo.TipoValor)
                    {
                        case EnumTipoDeValorDePublicoAlvo.Diferente:
                            break;
                        default:
                            // A term drops the user when the pattern matches any of Nome, Login or
                            // Matricula; several terms remove the users matched by any of them.
                            _query = _query.Where(x => !
                            (SqlFunctions.PatIndex(termo.Valor, x.usuarios.Nome) > 0 ||
                            SqlFunctions.PatIndex(termo.Valor, x.usuarios.Login) > 0 ||
                            SqlFunctions.PatIndex(termo.Valor, x.usuarios.Matricula) > 0));
                            break;
                    }
                }
                query = _query.Select(x => x.modelUsuario).Distinct();
            }
            return query;
        }

        /// <summary>
        /// Joins Usuario to read Sexo and keeps users whose value equals one of the stored values,
        /// ignoring case.
        /// </summary>
        private IQueryable<VModelUsuario> Sexo_(IQueryable<VModelUsuario> query)
        {
            if (Sexo.Any())
            {
                var queryUsuario = Get<Usuario>();
                query = (from param in query
                         join usuario in queryUsuario on param.IdPessoa equals usuario.IdPessoa
                         where Sexo.Any(sexo => sexo.Equals(
                             (usuario.Sexo), StringComparison.InvariantCultureIgnoreCase))
                         select param);
            }
            return query;
        }

        /// <summary>
        /// Compares Status with the enum member names of Demitido and Nenhum, ignoring case, and
        /// removes users with either status.
        /// </summary>
        private IQueryable<Usuario> RemoverDemitidos(IQueryable<Usuario> query)
        {
            query = query.Where(x => !x.Status.Equals(EnumTipoStatus.Demitido.ToString(), StringComparison.InvariantCultureIgnoreCase) && !x.Status.Equals(EnumTipoStatus.Nenhum.ToString(), StringComparison.InvariantCultureIgnoreCase));
            return query;
        }
        #endregion

    }
}
