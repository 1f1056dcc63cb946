/*
 * Exercises the database layer directly. OpenDatabase starts the app host, unlocks the locking
 * connection manager and creates the product tables. Each test then writes and reads rows through
 * a SqlRepository or the raw connection, loads related rows through foreign keys, or checks that a
 * locked database refuses a query.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Xamarin.Infrastructure;
using Melneto.Xamarin.Infrastructure.Database;
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using Melneto.Xamarin.Infrastructure.SqlCipher;
using MvvmCross;
using Xunit;

namespace ServiceTool.Tests;

public class StorageTests
{
    private static LockingDbConnectionManager OpenDatabase()
    {
        AppHost.Start();
        var manager = Mvx.IoCProvider.Resolve<LockingDbConnectionManager>();
        manager.UnlockDatabase("password", "''");
        // CreateTable is reached through the connection's management interface.
        var management = (ISqlManagementConnection)manager.GetConnection();
        management.CreateTable<Operation>();
        management.CreateTable<Section>();
        management.CreateTable<SectionActionMap>();
        management.CreateTable<Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action>();
        management.CreateTable<ComRecipe>();
        management.CreateTable<Parameter>();
        return manager;
    }

    [Fact]
    public void RepositoriesWriteAndQueryRowsOfTheDatabaseFile()
    {
        var manager = OpenDatabase();
        var sections = new SqlRepository<Section>(manager.GetConnection());
        sections.InsertRange(
            new Section { Id = 1, Order = 2, Name = "b", OperationId = 7 },
            new Section { Id = 2, Order = 1, Name = "a", OperationId = 7 },
            new Section { Id = 3, Order = 3, Name = "c", OperationId = 8 });

        var ofOperation = sections.Query().Where(s => s.OperationId == 7);
        Assert.Equal(2, ofOperation.Count());
        // Sorting by Order puts a (Order 1) before b (Order 2), even though a was inserted second.
        Assert.Equal(new[] { "a", "b" }, ofOperation.OrderBy(s => s.Order).ToList().Select(s => s.Name));
        Assert.Equal("c", sections.GetOne(s => s.OperationId == 8).Name);

        sections.Delete(1);
        // After the delete, GetOne by id returns null rather than throwing.
        Assert.Null(sections.GetOne(1));
        Assert.True(manager.IsDbFileExist());
    }

    [Fact]
    public void ChildrenAreLoadedThroughTheirForeignKeys()
    {
        var connection = OpenDatabase().GetConnection();
        connection.InsertRange(new object[]
        {
            new Operation { Id = 7, Name = "Maintenance", Type = "maintenance" },
            new Section { Id = 1, Name = "page", OperationId = 7 },
            new Section { Id = 2, Name = "child", OperationId = 7, ParentSectionId = 1 },
            new ComRecipe { Key = "T1", RcpId = "00000001" },
            new Parameter { Id = 5, ComRecipeKey = "T1" }
        });

        var operation = connection.Find<Operation>(7);
        // Loaded with true, the operation's sections come back with their own ChildrenSections
        // filled, which the assert on the top page relies on.
        connection.LoadChildren(operation, true);
        // The stored Type text maintenance maps to OperationType.Maintenance.
        Assert.Equal(OperationType.Maintenance, operation.OperationType);
        var page = Assert.Single(operation.Sections, s => s.ParentSectionId == null);
        Assert.Equal("child", Assert.Single(page.ChildrenSections).Name);

        var parameter = connection.Find<Parameter>(5);
        // Only ComRecipe is loaded, matched through ComRecipeKey T1 to the recipe whose Key is T1.
        connection.LoadChildren(parameter, p => p.ComRecipe, false);
        Assert.Equal("00000001", parameter.ComRecipe.RcpId);
    }

    [Fact]
    public void ALockedDatabaseRefusesAccess()
    {
        var manager = OpenDatabase();
        manager.LockDatabase();

        // The test requires only an InvalidOperationException from getting the connection or
        // querying through it once the database is locked.
        Assert.Throws<InvalidOperationException>(() => manager.GetConnection().Find<Section>(1));
    }
}
