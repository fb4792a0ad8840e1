/*
 * Exercises the context helpers directly on a test Library's context: tracked-entry queries and
 * forced states, the return values of the three ExecuteSql overloads, and the per-context command
 * count with its warning threshold.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Sellerix.DAL.Repositories.Helpers;
using Sellerix.Logger;
using Xunit;

namespace Repositories.Tests
{
    public class ContextTests
    {
        [Fact]
        public void AddedListsPendingRecordsAndChangeStateDeletesOnSave()
        {
            using var library = new Library();
            var context = library.Context;
            // Raw SQL bypasses change tracking, so apple is saved but not tracked until the next
            // line loads it.
            context.ExecuteSql("INSERT INTO fruit_rows (Name) VALUES ('apple')");
            var apple = context.Set<Fruit>().Single();
            var pear = context.Set<Fruit>().Add(new Fruit { Name = "pear" });

            // Added lists only pear: the loaded apple is Unchanged.
            Assert.Same(pear, context.Added<Fruit>().Single().Entity);
            context.ChangeState(apple, EntityState.Deleted);
            // Two entries: pear inserted and apple deleted.
            Assert.Equal(2, context.SaveChanges());
            Assert.Equal(new[] { "pear" }, context.Set<Fruit>().Select(fruit => fruit.Name));
        }

        [Fact]
        public void ExecuteSqlReturnsRowsAffectedAndSaveChangesLeavesThemOut()
        {
            using var library = new Library();
            var context = library.Context;

            Assert.Equal(3, context.ExecuteSql("INSERT INTO fruit_rows (Name) VALUES ('apple'), ('fig'), ('pear')"));
            Assert.Equal(1, context.ExecuteSql("DELETE FROM fruit_rows WHERE Name = @p0", "apple"));
            Assert.Equal(1, context.ExecuteSql("UPDATE fruit_rows SET Name = @to WHERE Name = @from",
                new Dictionary<string, object> { ["from"] = "pear", ["to"] = "plum" }));
            // SaveChanges returns 0 because the raw statements changed nothing the tracker knows
            // about.
            Assert.Equal(0, context.SaveChanges());
            Assert.Equal(new[] { "fig", "plum" }, context.Set<Fruit>().Select(fruit => fruit.Name).OrderBy(name => name));
        }

        [Fact]
        public void QueryCountDiagnosticCountsItsOwnContextAndWarnsPastItsLimit()
        {
            using var library = new Library();
            using var other = new Library();
            var interceptor = library.Context.GetCommandInterceptor;

            // This interceptor also sees the other library's three deletes but skips them, since
            // their DbContexts do not include its context.
            for (var i = 0; i < 3; i++)
                other.Context.ExecuteSql("DELETE FROM fruit_rows");
            Assert.StartsWith("1 ", interceptor.GetQueryCountDiagnosticString(out var logLevel));

            // The loop runs 49 times from 1, so with the count already at 1 it reaches exactly 50,
            // which is not above the limit.
            for (var i = 1; i < CommandInterceptor.QueryCountLimit; i++)
                library.Context.ExecuteSql("DELETE FROM fruit_rows");
            Assert.StartsWith($"{CommandInterceptor.QueryCountLimit} ", interceptor.GetQueryCountDiagnosticString(out logLevel));
            Assert.Equal(LogLevel.Info, logLevel);

            // One more command makes 51, more than 50, so the level turns to Warning.
            library.Context.ExecuteSql("DELETE FROM fruit_rows");
            Assert.StartsWith($"{CommandInterceptor.QueryCountLimit + 1} ", interceptor.GetQueryCountDiagnosticString(out logLevel));
            Assert.Equal(LogLevel.Warning, logLevel);
        }
    }
}
