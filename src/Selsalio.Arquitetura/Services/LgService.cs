using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Specifications;

namespace Selsalio.Arquitetura.Services
{
    /// <summary>
    /// Serviço de uma entidade. Add, Update, Remove e RemoveRange(spec) (o "apague onde") gravam
    /// na hora; as formas em lote e RemoveRange de entidades são gravadas pelo próximo SaveChanges
    /// (ou pela próxima dessas quatro).
    /// </summary>
    public class LgService<T> : TransactionalService where T : BaseEntity
    {
        private DbContext Contexto => UnidadeDeTrabalho.Contexto;

        private DbSet<T> Conjunto => Contexto.Set<T>();

        protected override Type ValidationType => ServiceFactory.TipoDaValidacao(typeof(T));

        protected LgRepository Repository { get; } = new LgRepository();

        public T Add(T entity)
        {
            Conjunto.Add(entity);
            SaveChanges();
            return entity;
        }

        public void AddRange(params T[] entities) => Conjunto.AddRange(entities);

        protected void AddRangeBulk(params T[] entities) => AddRange(entities);

        public T Update(T entity)
        {
            Marque(entity);
            SaveChanges();
            return entity;
        }

        protected void UpdateRangeBulk(params T[] entities)
        {
            foreach (var entity in entities)
                Marque(entity);
        }

        public T Remove(T entity)
        {
            SolteDependentes(entity);
            RemoveRange(entity);
            SaveChanges();
            return entity;
        }

        /// <summary>
        /// As linhas lidas no mesmo pedido que apontam para a removida (o modelo não tem cascata)
        /// ficam no banco como estão, como se cada serviço tivesse o seu contexto: as inalteradas
        /// saem do contexto, para o EF não tentar anular as suas chaves obrigatórias.
        /// </summary>
        private void SolteDependentes(T entity)
        {
            var alvo = Rastreada(entity);
            if (alvo == null)
                return;
            var preguicoso = Contexto.Configuration.LazyLoadingEnabled;
            Contexto.Configuration.LazyLoadingEnabled = false;
            try
            {
                foreach (var entrada in Contexto.ChangeTracker.Entries().Where(e => e.State == EntityState.Unchanged && !ReferenceEquals(e.Entity, alvo)).ToList())
                    if (entrada.Entity.GetType().GetProperties().Any(p => p.GetIndexParameters().Length == 0 && p.PropertyType.IsInstanceOfType(alvo) && ReferenceEquals(p.GetValue(entrada.Entity), alvo)))
                        entrada.State = EntityState.Detached;
            }
            finally
            {
                Contexto.Configuration.LazyLoadingEnabled = preguicoso;
            }
        }

        public void RemoveRange(params T[] entities)
        {
            foreach (var entity in entities)
                Conjunto.Remove(Rastreada(entity) ?? Conjunto.Attach(entity));
        }

        public void RemoveRange(ISpec spec)
        {
            Conjunto.RemoveRange(List(spec));
            SaveChanges();
        }

        public virtual T Find(T entity, bool checkId = true)
        {
            return Conjunto.Find(Chaves(typeof(T)).Select(p => p.GetValue(entity)).ToArray());
        }

        public T FirstOrDefault() => Consulta<T>().FirstOrDefault();

        public T FirstOrDefault(ISpec spec) => Vincule(spec).FirstOrDefault() as T;

        public TO FirstOrDefaultSelect<TO>(ISelectSpec<TO> spec)
        {
            var resultado = Vincule(spec).FirstOrDefault();
            return resultado == null ? default(TO) : (TO)resultado;
        }

        public List<T> List(ISpec spec, LgPagination paginacao = null) => Pagine(((IConsultavel<T>)Vincule(spec)).Consulta(), paginacao);

        public List<TO> ListSelect<TO>(ISelectSpec<TO> spec, LgPagination paginacao = null) => Pagine(((IConsultavel<TO>)Vincule(spec)).Consulta(), paginacao);

        protected void SaveChanges() => Contexto.SaveChanges();

        protected void ExecuteProcedure(string sql) => Repository.ExecuteProcedure(sql);

        /// <summary>
        /// Marca a entidade como alterada; se outra instância com a mesma chave já está no
        /// contexto, copia os valores para ela.
        /// </summary>
        private void Marque(T entity)
        {
            var entrada = Contexto.Entry(entity);
            if (entrada.State != EntityState.Detached)
            {
                if (entrada.State == EntityState.Unchanged)
                    entrada.State = EntityState.Modified;
                return;
            }
            var rastreada = Rastreada(entity);
            if (rastreada != null)
                Contexto.Entry(rastreada).CurrentValues.SetValues(entity);
            else
            {
                Conjunto.Attach(entity);
                entrada.State = EntityState.Modified;
            }
        }

        private T Rastreada(T entity)
        {
            if (Contexto.Entry(entity).State != EntityState.Detached)
                return entity;
            var chaves = Chaves(typeof(T));
            return Conjunto.Local.FirstOrDefault(e => chaves.All(p => Equals(p.GetValue(e), p.GetValue(entity))));
        }

        private ISpec Vincule(ISpec spec)
        {
            SpecFactory.Vincule(spec, this);
            return spec;
        }

        private static List<PropertyInfo> Chaves(Type tipo)
        {
            var chaves = tipo.GetProperties().Where(p => p.IsDefined(typeof(KeyAttribute), true))
                .OrderBy(p => p.GetCustomAttribute<ColumnAttribute>()?.Order ?? 0).ToList();
            return chaves.Count > 0 ? chaves : new List<PropertyInfo> { tipo.GetProperty("Id") };
        }
    }
}
