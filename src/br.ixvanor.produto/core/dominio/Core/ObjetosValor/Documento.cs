namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// A person's identity document: its number as stored and its kind.
    /// </summary>
    public class Documento
    {
        public Documento(string numero, DocumentoTipo tipo)
        {
            Numero = numero;
            Tipo = tipo;
        }

        public string Numero { get; }

        public DocumentoTipo Tipo { get; }
    }
}
