/*
 * Checks two pieces of view-model logic without the app host: the OTC check heating-curve formulas
 * A and B, and the collection that flattens titled sections into one list for Android. The
 * flattening test also records CollectionChanged events to confirm that a change inside a section
 * is reported at its flat position.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Xunit;

namespace ServiceTool.Tests;

public class ViewModelsRulesTests
{
    // A: P6 above the summer temperature P5, else P1 + P2 * (20 - T) / P3 up to P4.
    // B: P2 above P3, P1 below P4, between them the straight line from (P4, P1) to (P3, P2).
    [Theory]
    [InlineData('A', 18, 10)]
    [InlineData('A', 0, 60)]
    [InlineData('A', -20, 80)]
    [InlineData('B', 25, 30)]
    [InlineData('B', -15, 80)]
    [InlineData('B', 5, 55)]
    public void TheOtcCheckSetpointFollowsTheHeatingCurveOfItsFormula(char formula, int outsideTemperature, double setpoint)
    {
        var equations = new OTCCheckEquationService();

        // With these settings A gives 10 at 18 since 18 is above P5 = 15, 20 + 2 * 20 / 1 = 60 at
        // 0, and 100 capped to 80 at -20; B gives 55 at 5, since 5 is 15 of the 30 degrees from
        // -10 to 20, so 80 drops by half of 50.
        Assert.Equal(setpoint, formula == 'A'
            ? equations.CalculateSetpointWithAFormula(new AFormulaInitializator { P1 = 20, P2 = 2, P3 = 1, P4 = 80, P5 = 15, P6 = 10, Temperature = outsideTemperature })
            : equations.CalculateSetpointWithBFormula(new BFormulaInitializator { P1 = 80, P2 = 30, P3 = 20, P4 = -10, Temperature = outsideTemperature }));
    }

    [Fact]
    public void TheAndroidListShowsEachSectionUnderItsTitleAndSubtitleAndPlacesItsChangesAfterThem()
    {
        var boiler = new ObservableCollection<string> { "type", "brand" };
        var water = new ObservableCollection<string>();
        var flat = new AndroidFlatteningCollection<string>(new[]
        {
            new TitledCollection<string>("Boiler", boiler),
            new TitledCollection<string>(new ObservableCollection<string> { "untitled" }),
            new TitledCollection<string>("Water", water, "hot")
        })
        {
            // Title and subtitle entries are made by these functions, which is why the expected
            // list shows the prefixes.
            TitleItem = title => "# " + title,
            SubtitleItem = subtitle => "## " + subtitle
        };
        var changes = new List<NotifyCollectionChangedEventArgs>();
        flat.CollectionChanged += (_, e) => changes.Add(e);

        // The untitled section adds no header, and Water shows its title and subtitle though it
        // has no items yet.
        Assert.Equal(new[] { "# Boiler", "type", "brand", "untitled", "# Water", "## hot" }, flat);

        boiler.Insert(0, "owner");
        water.Add("tank");

        // "owner" at section index 0 lands at flat index 1, after the Boiler title; "tank" lands
        // at 7, after the seven earlier entries.
        Assert.Equal(new[] { 1, 7 }, changes.Select(e => e.NewStartingIndex));
        Assert.Equal(new[] { "# Boiler", "owner", "type", "brand", "untitled", "# Water", "## hot", "tank" }, flat);
    }
}
