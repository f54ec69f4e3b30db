/*
 * Pagination settings that services take in List calls and that API responses return. Each
 * override only attaches a Portuguese JSON name to the base value, so all paging arithmetic stays
 * in LgPagination.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace LgEntidades
{
    public class LgPaginacao : LgPagination
    {
        private const int ItensPorPaginaPadrao = 20;

        [JsonProperty("total_de_itens")]
        public override int TotalQuantityOfItems => base.TotalQuantityOfItems;

        [JsonProperty("itens_por_pagina")]
        public override int ItemsPerPage => base.ItemsPerPage;

        [JsonProperty("pagina_atual")]
        public override int CurrentPage => base.CurrentPage;

        [JsonProperty("paginas")]
        public override int NumberOfPages => base.NumberOfPages;

        [JsonProperty("salto")]
        public override int Skip => base.Skip;

        [JsonProperty("inicio_em_zero")]
        public override bool StartAtZero => base.StartAtZero;

        /// <summary>
        /// Page size defaults to 20. Services that want every row pass int.MaxValue with page 0.
        /// </summary>
        public LgPaginacao(int currentPage, bool startAtZero = true, int itemsPerPage = ItensPorPaginaPadrao) : base(currentPage, startAtZero, itemsPerPage) { }

        public LgPaginacao(int totalQuantityOfItems, int currentPage, bool startAtZero = true, int itemsPerPage = ItensPorPaginaPadrao) : base(currentPage, startAtZero, itemsPerPage)
        {
            this.TotalQuantityOfItems = totalQuantityOfItems;
        }

        /// <summary>
        /// Copies page, start mode, size and total from any LgPagination, so a base-type result
        /// serializes with these JSON names.
        /// </summary>
        public LgPaginacao(LgPagination pagination) : base(pagination.CurrentPage, pagination.StartAtZero, pagination.ItemsPerPage)
        {
            this.TotalQuantityOfItems = pagination.TotalQuantityOfItems;
        }
    }
}
