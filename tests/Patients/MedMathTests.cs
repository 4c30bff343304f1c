/*
 * Checks MedMath's rules on a bare component: the share of blood lost over time from a wound and
 * its treatment, and the triage colour for a share of blood lost.
 */
using System;
using UnityEngine;
using Xunit;

// The bleeding and triage rules of MedMath the patients' condition rests on.
public class MedMathTests : GameTest
{
    [Fact]
    public void A_wound_bleeds_at_its_rate_until_a_full_treatment_stops_it()
    {
        var med = new GameObject("Casualty").AddComponent<MedMath>();
        // Rate 120 for ten minutes gives 1200, a share of 5600 at weight 80; the tourniquet from
        // five minutes ago leaves five minutes bled, so 600.
        med.Add("Inj", DateTime.Now.AddMinutes(-10), "Thigh", 5, 120, 0, 0, 0, 0, 0);
        var bleeding = med.Condition(80);
        Assert.Equal(1200.0 / 5600, bleeding.Key, 3);
        Assert.Equal("Sitting", bleeding.Value);
        med.Add("Treat", DateTime.Now.AddMinutes(-5), "Tourniquet", 5, 0, 1, 0, 0, 0, 0);
        Assert.Equal(600.0 / 5600, med.Condition(80).Key, 3);
        Assert.Equal("Walking", med.Condition(80).Value);
    }

    [Theory]
    [InlineData(0, "WHITE")]
    [InlineData(0.10, "GREEN")]
    [InlineData(0.17, "YELLOW")]
    [InlineData(0.25, "RED")]
    [InlineData(0.45, "BLACK")]
    public void Triage_follows_the_share_of_blood_lost(double lost, string level)
    {
        Assert.Equal(level, new GameObject("Casualty").AddComponent<MedMath>().Triage(lost));
    }
}
