/*
 * Turns lists of objects into DataTable rows and sends them to SQL Server with SqlBulkCopy.
 * MapAttribute marks which public properties become columns, in what position and whether they
 * accept nulls. GerenciadorDeDataTable reads those attributes to build the columns once, then
 * converts each object into a row. RepositorioBulkCopy drives the loop and flushes the accumulated
 * rows to the destination table every chaveBancoQtde rows and at the end. The two bulk classes at
 * the bottom define the row shapes the service writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace LgService
{
    /// <summary>
    /// Only properties that carry this attribute are copied. No ColumnMappings are set on
    /// SqlBulkCopy, so DataTable columns are matched to the destination table by ordinal, and
    /// OrdemCriacaoColunaDoBanco must follow the table's column order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class MapAttribute : Attribute
    {
        public MapAttribute(string nomeDaColuna, int ordemCriacaoColunaDoBanco, bool permiteNulo)
        {
            NomeDaColuna = nomeDaColuna;
            OrdemCriacaoColunaDoBanco = ordemCriacaoColunaDoBanco;
            PermiteNulo = permiteNulo;
        }

        public string NomeDaColuna { get; private set; }

        public bool PermiteNulo { get; private set; }
        public int OrdemCriacaoColunaDoBanco { get; private set; }
    }

    /// <summary>
    /// Wraps a connection supplied by the caller; it is neither opened nor disposed here, so it
    /// must already be open when the insert runs.
    /// </summary>
    public class RepositorioBulkCopy
    {
        private SqlConnection _conexao;
        public RepositorioBulkCopy(SqlConnection conexao)
        {
            _conexao = conexao;
        }

        /// <summary>
        /// Example: 7000 items with chaveBancoQtde 3000 are flushed at 3000 and 6000 rows, then the
        /// last 1000 when i reaches 7000. An empty list never writes. If chaveBancoQtde is zero or
        /// negative, the row count never equals it, so everything goes out in the final write.
        /// </summary>
        public void InsereOsDadosUtilizandoSqlBulkCopy<T>(List<T> listaDeObjetos, string tabelaBD, int chaveBancoQtde)
            where T : class
        {

            var gerenciadorDataTable = new GerenciadorDeDataTable<T>();

            using (var sqlBulkCopy = new SqlBulkCopy(_conexao))
            {
                // Returns the manager's own table, so rows added through AdicioneLinha appear in
                // dataTable; the columns must exist before the first AdicioneLinha.
                var dataTable = gerenciadorDataTable.ObtenhaDataTable();

                sqlBulkCopy.DestinationTableName = tabelaBD;
                // A timeout of 0 lets the copy run with no time limit.
                sqlBulkCopy.BulkCopyTimeout = 0;
                sqlBulkCopy.BatchSize = 50000;

                int i = 1;
                var contar = listaDeObjetos.Count;

                foreach (T item in listaDeObjetos)
                {
                    gerenciadorDataTable.AdicioneLinha(item);
                    if (dataTable.Rows.Count == chaveBancoQtde || i == contar)
                    {
                        sqlBulkCopy.WriteToServer(dataTable);
                        // Clearing after each write keeps the next flush from sending the same
                        // rows again.
                        dataTable.Rows.Clear();
                    }

                    i++;
                }
            }
        }
    }

    public class GerenciadorDeDataTable<T>
        where T : class
    {
        private DataTable _tabela;
        /// <summary>
        /// Holds the LINQ query rather than a list, so every enumeration, including one per
        /// AdicioneLinha, reflects over T again.
        /// </summary>
        private IEnumerable<PropertyInfo> _propriedades;

        public GerenciadorDeDataTable()
        {
            _tabela = new DataTable();
            _tabela.Locale = CultureInfo.InvariantCulture;
            CarreguePropriedades();

        }

        /// <summary>
        /// Call this only once: each call adds every mapped column again, and DataTable throws on a
        /// repeated column name. A property with a blank column name gets a default string column
        /// named after the property.
        /// </summary>
        public DataTable ObtenhaDataTable()
        {
            foreach (PropertyInfo propriedade in _propriedades)
            {
                MapAttribute mapAttribute = ObtenhaAtributoDeMapeamento(propriedade);

                if (!String.IsNullOrWhiteSpace(mapAttribute.NomeDaColuna))
                    AdicioneColuna(propriedade.PropertyType, mapAttribute.NomeDaColuna, mapAttribute.PermiteNulo);
                else
                    _tabela.Columns.Add(propriedade.Name);
            }

            return _tabela;
        }

        /// <summary>
        /// Reads each mapped property and stores its value under the attribute's column name. If a
        /// non-nullable column ends up holding DBNull, for example an unset DataInicial, Rows.Add
        /// rejects the row.
        /// </summary>
        public void AdicioneLinha(T objeto)
        {
            DataRow dataRow = _tabela.NewRow();

            foreach (PropertyInfo propriedade in _propriedades)
            {
                MapAttribute atributo = ObtenhaAtributoDeMapeamento(propriedade);
                object valor = propriedade.GetValue(objeto, null);
                // An unset DateTime becomes NULL whatever PermiteNulo says.
                if (valor is DateTime && ((DateTime)valor) == default(DateTime))
                {
                    valor = DBNull.Value;
                }
                // Example: PrazoVisibilidadeEmDias allows nulls, so -1 is stored as NULL, while
                // its default 0 is stored as 0.
                if (atributo.PermiteNulo && valor is int && (int)valor == -1)
                {
                    valor = DBNull.Value;
                }

                dataRow[atributo.NomeDaColuna] = valor;
            }

            _tabela.Rows.Add(dataRow);
            // Marks the newly added row as Unchanged right away.
            _tabela.AcceptChanges();

        }

        /// <summary>
        /// Keeps public instance properties that carry MapAttribute, sorted by
        /// OrdemCriacaoColunaDoBanco; ties keep the order that reflection returned.
        /// </summary>
        private void CarreguePropriedades()
        {
            _propriedades =
                typeof(T)
                    .GetProperties()
                    .Where(p => this.ObtenhaAtributoDeMapeamento(p) != null)
                    .OrderBy(p => ObtenhaAtributoDeMapeamento(p).OrdemCriacaoColunaDoBanco);
        }

        /// <summary>
        /// Returns null when the property has no MapAttribute, which is how unmapped properties are
        /// filtered out.
        /// </summary>
        private MapAttribute ObtenhaAtributoDeMapeamento(PropertyInfo propriedade)
        {
            return
                propriedade.
                    GetCustomAttributes(typeof(MapAttribute), inherit: true).
                    FirstOrDefault() as MapAttribute;
        }

        private void AdicioneColuna(Type tipoColuna, string nomeColuna, bool permiteNulo)
        {
            DataColumn dataColumn = new DataColumn(nomeColuna, tipoColuna);
            dataColumn.AllowDBNull = permiteNulo;

            _tabela.Columns.Add(dataColumn);
        }
    }

    /// <summary>
    /// Nine columns in positions 1 to 9. Unset properties go out as DataFinal NULL through the
    /// DateTime rule, the bools as 0 and PrazoVisibilidadeEmDias as 0.
    /// </summary>
    public class UsuarioPublicoAlvoBulk
    {
        [Map("IdUsuario", 1, false)]
        public int IdUsuario { get; set; }
        [Map("IdPublicoAlvo", 2, false)]
        public int IdPublicoAlvo { get; set; }
        [Map("DataFinal", 3, true)]
        public DateTime DataFinal { get; set; }
        [Map("DataInicial", 4, false)]
        public DateTime DataInicial { get; set; }
        [Map("VinculadoAConteudo", 5, false)]
        public bool VinculadoAConteudo { get; set; }
        [Map("InseridoPorEspecifico", 6, false)]
        public bool InseridoPorEspecifico { get; set; }
        [Map("SeguirVisibilidade", 7, true)]
        public bool SeguirVisibilidade { get; set; }
        [Map("FoiTratado", 8, true)]
        public bool FoiTratado { get; set; }
        [Map("PrazoVisibilidadeEmDias", 9, true)]
        public int PrazoVisibilidadeEmDias { get; set; }
    }
    /// <summary>
    /// Staging row holding an Id and the text of a Guid.
    /// </summary>
    public class UsuarioPublicoAlvoTemporarioBulk
    {
        [Map("Id", 1, false)]
        public long Id { get; set; }
        [Map("Guid", 2, true)]
        public string Guid { get; set; }
    }
}
