using System.ComponentModel.DataAnnotations;

namespace Selsalio.Arquitetura.Model
{
    /// <summary>
    /// Raiz de toda entidade mapeada pelo contexto do EF.
    /// </summary>
    public abstract class BaseEntity
    {
    }

    /// <summary>
    /// Entidade cuja chave é declarada pela própria classe ([Key]).
    /// </summary>
    public abstract class LgEntity : BaseEntity
    {
    }

    /// <summary>
    /// Entidade com chave inteira "Id".
    /// </summary>
    public abstract class LgIdEntity : LgEntity
    {
        [Key]
        public int Id { get; set; }
    }
}
