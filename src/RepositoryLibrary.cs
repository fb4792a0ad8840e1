/*
 * Creates repositories on demand, all sharing one context, and caches one instance per requested
 * repository type. Get checks the cache first. On a miss it scans for concrete IRepository
 * classes, picks one matching the requested type, instantiates it, initializes it with the context
 * and caches it. Dispose releases the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sellerix.DAL.IRepositories;
using Sellerix.DAL.Repositories.DbHelper;

namespace Sellerix.DAL.Repositories
{
    public class RepositoryLibrary<T, TIBaseContext> : IBaseRepositoryLibrary<TIBaseContext>, IBaseRepositoryLibrary, IDisposable
        where T : TIBaseContext, IEFDbContext, IDisposable, new()
        where TIBaseContext : IReadOnlyBaseDbContext
    {
        public T Context { get; }
        public TIBaseContext BaseContext => Context;
        
        private readonly Dictionary<Type, IRepository> _cache = new Dictionary<Type, IRepository>();
        /// <summary>
        /// Filled on the first cache miss and reused afterwards, so the type scan runs once per
        /// library instance.
        /// </summary>
        private Type[]            _repoTypes;

        public RepositoryLibrary()
            : this(new T())
        {
        }

        public RepositoryLibrary(T context)
        {
            this.Context = context;
        }

        public TRepository Get<TRepository>() where TRepository : IRepository
        {
            if (_cache.TryGetValue(typeof(TRepository), out var repository))
                return (TRepository)repository;
            
            repository = GetBaseRepository<TRepository>();

            // Only reached after a cache miss, so Dictionary.Add never sees a duplicate key here.
            Add<TRepository>(repository);
            
            return (TRepository)repository;
        }

        public string GetTableName<TEntity>()
            where TEntity : class
            => Context.GetTableName<TEntity>();

        private void Add<TRepository>(IRepository repository)
        {
            _cache.Add(typeof(TRepository), repository);
        }

        private BaseRepository GetBaseRepository<TRepository>() where TRepository : IRepository
        {
            if (_repoTypes == null)
            {
                var types = GetTypes<TRepository>();
                _repoTypes = types.Where(t => typeof(IRepository).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                                  .ToArray();
            }
            
            // When several classes implement the requested type, the first one in scan order is
            // used.
            var repoType = _repoTypes.FirstOrDefault(myType => typeof(TRepository).IsAssignableFrom(myType));

            if (repoType == null)
                throw new Exception($"There are no repository that implements {typeof(TRepository).Name}.");

            // The chosen class needs a parameterless constructor and must derive from
            // BaseRepository, or this line throws.
            var repoInstance = (BaseRepository)Activator.CreateInstance(repoType);
            repoInstance.Init(Context);

            return repoInstance;
        }

        /// <summary>
        /// Uses the runtime type's assembly, so a subclass defined elsewhere scans its own assembly
        /// unless it overrides this.
        /// </summary>
        protected virtual Type[] GetTypes<TRepository>() where TRepository : IRepository => this.GetType().Assembly.GetTypes();


        public void Dispose()
        {
            Context?.Dispose();
        }
    }
}
