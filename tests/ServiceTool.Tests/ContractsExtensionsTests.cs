/*
 * Checks two collection helpers: AnyOrNull is false for a null or empty array and true for one
 * with an item, and AddAll appends items in order while skipping nulls.
 */
using System.Collections.ObjectModel;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Xunit;

namespace ServiceTool.Tests;

public class ContractsExtensionsTests
{
    [Fact]
    public void CollectionHelpersSkipMissingItems()
    {
        Assert.False(((int[])null).AnyOrNull());
        Assert.False(Array.Empty<int>().AnyOrNull());
        Assert.True(new[] { 1 }.AnyOrNull());

        var collection = new ObservableCollection<string> { "a" };
        collection.AddAll(new[] { "b", null, "c" });
        Assert.Equal(new[] { "a", "b", "c" }, collection);
    }
}
