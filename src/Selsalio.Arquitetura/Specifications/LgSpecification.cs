using System.Collections;
using System.Linq;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Services;

namespace Selsalio.Arquitetura.Specifications
{
    /// <summary>
    /// Consulta que uma especificação sabe montar, já filtrada e ordenada.
    /// </summary>
    internal interface IConsultavel<TO>
    {
        IQueryable<TO> Consulta();
    }

    /// <summary>
    /// Especificação que recebe o serviço em que consulta.
    /// </summary>
    internal interface IVinculavel
    {
        TransactionalService Servico { get; set; }
    }

    /// <summary>
    /// Especificação ligada ao serviço que a criou, que projeta a entidade TE em TO: Where e Order
    /// montam a consulta e os membros abaixo a executam na unidade de trabalho desse serviço.
    /// </summary>
    public abstract class LgSelectSpecification<TE, TO> : ISelectSpec<TO>, IConsultavel<TO>, IVinculavel where TE : BaseEntity
    {
        protected internal TransactionalService Service { get; internal set; }

        TransactionalService IVinculavel.Servico { get => Service; set => Service = value; }

        protected IQueryable<TX> Get<TX>() where TX : class => Service.Consulta<TX>();

        public abstract IQueryable<TO> Where(IQueryable<TE> query);

        public abstract IOrderedQueryable<TO> Order(IQueryable<TO> query);

        IQueryable<TO> IConsultavel<TO>.Consulta() => Order(Where(Get<TE>()));

        public object FirstOrDefault() => ((IConsultavel<TO>)this).Consulta().FirstOrDefault();

        public bool Exists() => Where(Get<TE>()).Any();

        public IList List(LgPagination paginacao) => Service.Pagine(((IConsultavel<TO>)this).Consulta(), paginacao);
    }

    /// <summary>
    /// Especificação que devolve a própria entidade.
    /// </summary>
    public abstract class LgSpecification<TE> : LgSelectSpecification<TE, TE> where TE : BaseEntity
    {
    }

    /// <summary>
    /// A entidade de um Id.
    /// </summary>
    public class SpecFindById<TE> : LgSpecification<TE> where TE : LgIdEntity
    {
        private int id;

        public SpecFindById<TE> DefineParameters(int id)
        {
            this.id = id;
            return this;
        }

        public override IQueryable<TE> Where(IQueryable<TE> query) => query.Where(x => x.Id == id);

        public override IOrderedQueryable<TE> Order(IQueryable<TE> query) => query.OrderBy(x => x.Id);
    }
}
