/*
 * Exposes one entity type of an Entity Framework DbContext both as a LINQ source and as a place to
 * add and remove entities. Expression, Provider and enumeration all come from Select(), so a query
 * written against the repository runs against the context's set for that type. Add and Remove use
 * the DbSet that Init sets. Added returns the Entity of each entry that the base class's
 * Context.Added gives for the type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Sellerix.DAL.IRepositories;
using Sellerix.DAL.Repositories.DbHelper;
using Sellerix.Logger;

namespace Sellerix.DAL.Repositories {

    public abstract class BaseRepository<TEntry> : BaseRepository, IRepository<TEntry> where TEntry : class, new() {
        protected DbSet<TEntry> DbSet { get; private set; }

        public DbContext DbContext { get; protected set; }

        public BaseRepository(DbContext dbContext) {
            DbContext = dbContext;
        }

        public Expression Expression {
            get => Select().Expression;
        }

        public Type ElementType {
            get => typeof(TEntry);
        }

        public IQueryProvider Provider {
            get => Select().Provider;
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public virtual IEnumerator<TEntry> GetEnumerator() {
            return Select().GetEnumerator();
        }

        /// <summary>
        /// A subclass can override this to filter or shape every query, because Expression,
        /// Provider and GetEnumerator all go through it.
        /// </summary>
        protected virtual IQueryable<TEntry> Select() {
            return DbContext.Set<TEntry>();
        }

        /// <summary>
        /// Add and Remove use DbSet, which stays null until this runs, so they throw before Init.
        /// Queries read DbContext, which Init points at the context it is given, so they see what
        /// Add, Remove and the library's save work on.
        /// </summary>
        public override void Init(IEFDbContext context) {
            base.Init(context);
            // If the given context is not a DbContext, queries keep using the one passed to the
            // constructor.
            DbContext = context as DbContext ?? DbContext;
            DbSet = context.Set<TEntry>();
        }

        #region Add

        public TEntry Add(TEntry entry) {
            return DbSet.Add(entry);
        }

        public void AddRange(IEnumerable<TEntry> entries) {
            DbSet.AddRange(entries);
        }
        #endregion

        #region Remove
        public TEntry Remove(TEntry entry) {
            // A null entry returns null (the default of a reference type) and leaves DbSet
            // untouched.
            return entry != null ? DbSet.Remove(entry) : default(TEntry);
        }

        public IEnumerable<TEntry> Remove(IEnumerable<TEntry> entries) {
            // A null sequence returns null without reaching RemoveRange.
            return entries != null ? DbSet.RemoveRange(entries) : null;
        }
        #endregion

        protected IEnumerable<TEntry> Added() {
            return Context.Added<TEntry>().Select(entry => entry.Entity);
        }
    }
}
