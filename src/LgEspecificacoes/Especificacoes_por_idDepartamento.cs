/*
 * Holds six single-key specifications: two filter SolicitacaoTreinamentoEtapa, two filter
 * SolicitacaoVagaEtapa and two filter SolicitacaoVaga, keyed by IdDepartamento, IdCargo or
 * IdEmpresaUnidade. Each stores one id through DefineParameters, which returns the instance for
 * chaining, compares it for equality with the matching column, and sorts by Id ascending.
 * DefineParameters must be called before the query runs; otherwise the stored key stays 0 and only
 * rows whose key column is 0 match.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using System.Linq;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{    
    /// <summary>
    /// Keeps SolicitacaoTreinamentoEtapa rows whose IdDepartamento equals the stored id; for
    /// example, DefineParameters(5) returns only rows with IdDepartamento 5.
    /// </summary>
    public class SolicitacaoTreinamentoEtapaPorIdDepartamentoSpec : LgFullSpecification<SolicitacaoTreinamentoEtapa>
    {
        int IdDepartamento { get; set; }

        public SolicitacaoTreinamentoEtapaPorIdDepartamentoSpec DefineParameters(int id)
        {
            IdDepartamento = id;
            return this;
        }
        public override IQueryable<SolicitacaoTreinamentoEtapa> Where(IQueryable<SolicitacaoTreinamentoEtapa> query)
        {
            return query.Where(x => x.IdDepartamento == IdDepartamento);
        }
        public override IOrderedQueryable<SolicitacaoTreinamentoEtapa> Order(IQueryable<SolicitacaoTreinamentoEtapa> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
    /// <summary>
    /// Keeps SolicitacaoTreinamentoEtapa rows whose IdCargo equals the id given to
    /// DefineParameters, in ascending Id order.
    /// </summary>
    public class SolicitacaoTreinamentoEtapaPorIdCargoSpec : LgFullSpecification<SolicitacaoTreinamentoEtapa>
    {
        int IdCargo { get; set; }

        public SolicitacaoTreinamentoEtapaPorIdCargoSpec DefineParameters(int id)
        {
            IdCargo = id;
            return this;
        }
        public override IQueryable<SolicitacaoTreinamentoEtapa> Where(IQueryable<SolicitacaoTreinamentoEtapa> query)
        {
            return query.Where(x => x.IdCargo == IdCargo);
        }
        public override IOrderedQueryable<SolicitacaoTreinamentoEtapa> Order(IQueryable<SolicitacaoTreinamentoEtapa> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }

    /// <summary>
    /// Keeps SolicitacaoVagaEtapa rows by IdDepartamento; it mirrors the
    /// SolicitacaoTreinamentoEtapa department filter above but for SolicitacaoVagaEtapa rows.
    /// </summary>
    public class SolicitacaoVagaEtapaPorIdDepartamentoSpec : LgFullSpecification<SolicitacaoVagaEtapa>
    {
        int IdDepartamento { get; set; }

        public SolicitacaoVagaEtapaPorIdDepartamentoSpec DefineParameters(int id)
        {
            IdDepartamento = id;
            return this;
        }
        public override IQueryable<SolicitacaoVagaEtapa> Where(IQueryable<SolicitacaoVagaEtapa> query)
        {
            return query.Where(x => x.IdDepartamento == IdDepartamento);
        }
        public override IOrderedQueryable<SolicitacaoVagaEtapa> Order(IQueryable<SolicitacaoVagaEtapa> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
    /// <summary>
    /// Keeps SolicitacaoVagaEtapa rows whose IdCargo equals the stored id, sorted by Id so that
    /// results come out in a stable sequence.
    /// </summary>
    public class SolicitacaoVagaEtapaPorIdCargoSpec : LgFullSpecification<SolicitacaoVagaEtapa>
    {
        int IdCargo { get; set; }

        public SolicitacaoVagaEtapaPorIdCargoSpec DefineParameters(int id)
        {
            IdCargo = id;
            return this;
        }
        public override IQueryable<SolicitacaoVagaEtapa> Where(IQueryable<SolicitacaoVagaEtapa> query)
        {
            return query.Where(x => x.IdCargo == IdCargo);
        }
        public override IOrderedQueryable<SolicitacaoVagaEtapa> Order(IQueryable<SolicitacaoVagaEtapa> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }

    /// <summary>
    /// Keeps SolicitacaoVaga rows whose IdDepartamento equals the id passed to DefineParameters,
    /// ordered by Id ascending.
    /// </summary>
    public class SolicitacaoVagaPorIdDepartamentoSpec : LgFullSpecification<SolicitacaoVaga>
    {
        int IdDepartamento { get; set; }

        public SolicitacaoVagaPorIdDepartamentoSpec DefineParameters(int id)
        {
            IdDepartamento = id;
            return this;
        }
        public override IQueryable<SolicitacaoVaga> Where(IQueryable<SolicitacaoVaga> query)
        {
            return query.Where(x => x.IdDepartamento == IdDepartamento);
        }
        public override IOrderedQueryable<SolicitacaoVaga> Order(IQueryable<SolicitacaoVaga> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
    /// <summary>
    /// Keeps SolicitacaoVaga rows by IdEmpresaUnidade; the id passed to DefineParameters is
    /// compared with that column, not with the SolicitacaoVaga Id.
    /// </summary>
    public class SolicitacaoVagaPorIdUnidadeSpec : LgFullSpecification<SolicitacaoVaga>
    {
        int IdEmpresaUnidade { get; set; }

        public SolicitacaoVagaPorIdUnidadeSpec DefineParameters(int id)
        {
            IdEmpresaUnidade = id;
            return this;
        }
        public override IQueryable<SolicitacaoVaga> Where(IQueryable<SolicitacaoVaga> query)
        {
            return query.Where(x => x.IdEmpresaUnidade == IdEmpresaUnidade);
        }
        public override IOrderedQueryable<SolicitacaoVaga> Order(IQueryable<SolicitacaoVaga> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }

}
