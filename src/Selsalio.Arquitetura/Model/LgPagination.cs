namespace Selsalio.Arquitetura.Model
{
    /// <summary>
    /// Paginação de uma consulta: a página pedida e o total de itens, preenchido pela consulta.
    /// </summary>
    public class LgPagination
    {
        private readonly int currentPage;
        private readonly bool startAtZero;
        private readonly int itemsPerPage;

        public LgPagination(int currentPage, bool startAtZero, int itemsPerPage)
        {
            this.currentPage = currentPage;
            this.startAtZero = startAtZero;
            this.itemsPerPage = itemsPerPage;
        }

        public virtual int TotalQuantityOfItems { get; set; }

        public virtual int ItemsPerPage => itemsPerPage;

        public virtual int CurrentPage => currentPage;

        public virtual bool StartAtZero => startAtZero;

        public virtual int NumberOfPages => ItemsPerPage <= 0 ? 0 : (int)(((long)TotalQuantityOfItems + ItemsPerPage - 1) / ItemsPerPage);

        /// <summary>
        /// Itens que antecedem a página pedida; a primeira página é 0 ou 1 conforme StartAtZero.
        /// </summary>
        public virtual int Skip
        {
            get
            {
                long pagina = StartAtZero ? CurrentPage : CurrentPage - 1;
                long salto = pagina * ItemsPerPage;
                return salto <= 0 ? 0 : (int)System.Math.Min(salto, int.MaxValue);
            }
        }
    }
}
