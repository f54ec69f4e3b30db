/*
 * Filters a query of Usuario records to those with a given document type and number, ordered by
 * Nome.
 */
using selsalio.infraestrutura.especificacoes;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace LgEspecificacoes
{
    public class UsuarioPorDocumentoSpec : LgFullSpecification<LgModel.Usuario>
    {
        private string TipoDocumento { get; set; }
        private string Documento { get; set; }

        /// <summary>
        /// Stores both values and returns this for chaining; if it is never called, both stay null.
        /// </summary>
        public UsuarioPorDocumentoSpec DefineParameters(string tipoDocumento, string documento)
        {
            this.TipoDocumento = tipoDocumento;
            this.Documento = documento;
            return this;
        }
        public override IQueryable<LgModel.Usuario> Where(IQueryable<LgModel.Usuario> query)
        {
            // Both fields must match, so the same document number under a different type is
            // excluded.
            return query.Where(x => x.DocumentoTipo == this.TipoDocumento && x.Documento == this.Documento);
        }
        public override IOrderedQueryable<LgModel.Usuario> Order(IQueryable<LgModel.Usuario> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
