/*
 * Records one run of a named routine in the RegistroExecucaoRotinas table: its start, an optional
 * end and whether it finished without errors.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;

namespace LgModel
{
    [Table("RegistroExecucaoRotinas")]
    public class RotinaNoturna : LgIdEntity
    {
        public string NomeRotina { get; set; }
        public DateTime DataExecucao { get; set; }
        /// <summary>
        /// Null while the run has no end time recorded.
        /// </summary>
        public DateTime? DataFim { get; set; }
        public bool ExecutouSemErros { get; set; }
    }
}
