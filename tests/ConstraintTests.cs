/*
 * Exercises the constraint runtime through its state strings: parsing them with
 * Constraint.newInstance and Disjunction.newInstance and printing them back, the values and labels
 * that parsed constraints carry, refusal of malformed states, matching between constraints, and
 * the merge, swap and cull operations of Conjunction and Disjunction. No test shares state with
 * another, and the expected strings also serve as examples of the serialized form.
 */
using com.zenteza.runtime.exception;
using com.zenteza.runtime.query.constraint;
using Xunit;
using Summarized = com.zenteza.runtime.query.result.Summarized;

public class ConstraintTests
{
    /// <summary>
    /// A round trip needs the exact printed form, so dates use doubled dots (2024..5..1), which is
    /// what ToString gives for a parsed 2024.5.1. The last case is two constraints joined by '.'
    /// into one disjunction.
    /// </summary>
    [Theory]
    [InlineData("b:3//instock//1")]
    [InlineData("dt:3//made//:eq//2024..5..1")]
    [InlineData("dt:3//made//:<=//2024..5..1//May")]
    [InlineData("dt3:3//made//2024..1..1//2024..12..31")]
    [InlineData("e:3//colour//:in//Red,Green")]
    [InlineData("qbe:3;name,description;name;apple")]
    [InlineData("i:0;text;:all;Red,apple;red,apple;0,1;0 1")]
    [InlineData("x:3//colour")]
    [InlineData("y:3//colour")]
    [InlineData("n:3//price//:<//2..5")]
    [InlineData("n:3//price//:>//1//cheap")]
    [InlineData("n2:3//price//0//1//Under 1")]
    [InlineData("t:3//:ssl//aisle//:Food:Fruit")]
    [InlineData("t:3//:ssl//aisle//:Tools\\:")]
    [InlineData("s:3;name;:ss;apple")]
    [InlineData("s:3;name;:ssl;app;0")]
    [InlineData("w:3//score//top//10//1")]
    [InlineData("e:3//colour//:eq//Red.e:3//colour//:eq//Green")]
    public void EachKindOfStateParsesAndSerializesBack(string state)
    {
        Assert.Equal(state, Disjunction.newInstance(state).ToString());
    }

    [Fact]
    public void ParsedConstraintsCarryTheirValues()
    {
        // An n2 range carries its two bounds as Min and Max and its trailing field as the label.
        Summarized.Float range = (Summarized.Float)Constraint.newInstance("n2:3//price//0.5//1//Under 1").Value;
        Assert.Equal(0.5, range.Min);
        Assert.Equal(1.0, range.Max);
        Assert.Equal("Under 1", Constraint.newInstance("n2:3//price//0.5//1//Under 1").ConstraintLabel);
        Assert.Equal("cheap", Constraint.newInstance("n:3//price//:>//1//cheap").ConstraintLabel);
        Assert.Equal("May", Constraint.newInstance("dt:3//made//:<=//2024.5.1//May").ConstraintLabel);
        Assert.Equal(new[] { "Red", "Green" }, ((Summarized.Text)Constraint.newInstance("e:3//colour//:in//Red,Green").Value).Strings);
        Assert.Equal(new[] { "Food", "Fruit" }, ((com.zenteza.runtime.query.result.Taxonomy)Constraint.newInstance("t:3//:ssl//aisle//:Food:Fruit").Value).Components);
        Assert.Equal(2024, ((com.zenteza.runtime.Calendar)Constraint.newInstance("dt:3//made//:eq//2024.5.1").Value).Get(0));
        Assert.Equal("<=", Constraint.newInstance("dt:3//made//:lte//2024.5.1").getDisplayPrefix());
        com.zenteza.runtime.Calendar may = (com.zenteza.runtime.Calendar)Constraint.newInstance("dt:3//made//:eq//2024.5.1").Value;
        // A Range of Lte and Gte on the same parsed date prints as kind dt3, with the date in the
        // doubled-dot form.
        Assert.Equal("dt3:11//made//2024..5..1//2024..5..1", new DateTime.Range(new DateTime.Lte("made", may), new DateTime.Gte("made", may)).ToString());
        Assert.Equal("", Constraint.newInstance("t:3//:ssl//aisle//:Food").getDisplayPrefix());
        Assert.Equal(">=", Constraint.newInstance("w:3//score//top//10//1").getDisplayPrefix());
        Assert.True(Constraint.newInstance("i:0;text;:all;apple;apple;0;0").IsMentions);
    }

    /// <summary>
    /// Each state must fail with the runtime's ArgumentError, not a system exception. Each one
    /// breaks a form that is accepted above: an unknown kind, a missing field or value, a flag
    /// field or bound that is not a number, or too many date parts.
    /// </summary>
    [Theory]
    [InlineData("zz:3//colour")]
    [InlineData("b3//instock")]
    [InlineData("e:3//colour//:eq")]
    [InlineData("n7:3//price//0//1")]
    [InlineData("n:3//price//:<//cheap")]
    [InlineData("n:three//price//:<//1")]
    [InlineData("dt:3//made//:eq//2024.5.1.0.0.0.0")]
    [InlineData("t:3//:ssl//aisle")]
    [InlineData("w:3//score//top//10")]
    [InlineData("qbe:3;apple")]
    public void ABadStateIsRefused(string state)
    {
        Assert.Throws<ArgumentError>(() => Constraint.newInstance(state));
    }

    [Fact]
    public void MatchingComparesKindFeatureAndValue()
    {
        Constraint red = Constraint.newInstance("e:3//colour//:eq//Red");
        // Constraints that differ only in the number after the kind (3 against 11) still match. A
        // different value, operator, feature or kind does not match.
        Assert.True(red.matches(Constraint.newInstance("e:11//colour//:eq//Red")));
        Assert.False(red.matches(Constraint.newInstance("e:3//colour//:eq//Green")));
        Assert.False(red.matches(Constraint.newInstance("e:3//colour//:neq//Red")));
        Assert.False(red.matches(Constraint.newInstance("e:3//paint//:eq//Red")));
        Assert.False(red.matches(Constraint.newInstance("x:3//colour")));
        Assert.False(red.Equals(null));
        // An extra trailing field makes the two ssl constraints unequal. A dt :eq date and a dt3
        // range with both ends on that date match in either direction.
        Assert.False(Constraint.newInstance("s:3;name;:ssl;app").matches(Constraint.newInstance("s:3;name;:ssl;app;0")));
        Assert.True(Constraint.newInstance("dt:3//made//:eq//2024.5.1").matches(Constraint.newInstance("dt3:3//made//2024.5.1//2024.5.1")));
        Assert.True(Constraint.newInstance("dt3:3//made//2024.5.1//2024.5.1").matches(Constraint.newInstance("dt:3//made//:eq//2024.5.1")));
        Assert.False(Constraint.newInstance("n2:3//price//0//1").matches(Constraint.newInstance("n3:3//price//0//1")));
    }

    [Fact]
    public void ConjunctionsMergeCullSwapAndMatch()
    {
        // The first disjunction has no key and the second is keyed c1, so the count is 2.
        Conjunction conjunction = new Conjunction("e:3//colour//:eq//Red.e:3//colour//:eq//Green&c1=n2:3//price//0//1");
        Assert.Equal(2, conjunction.Count);
        // The keys c0 to c10 are ordered by number. Sorted as text, index 10 would hold c9 (9//10)
        // instead of c10 (10//11).
        string eleven = "n2:3//price//0//1";
        for (int i = 1; i <= 10; i++)
            eleven += "&c" + i + "=n2:3//price//" + i + "//" + (i + 1);
        Assert.Equal("n2:3//price//10//11", new Conjunction(eleven)[10].ToString());

        // Merging Red takes it out of the first disjunction, which is left holding Green, and
        // appends Red as a third disjunction after the price one.
        conjunction.merge(new Conjunction("e:3//colour//:eq//Red"));
        Assert.Equal("e:3//colour//:eq//Green", conjunction[0].ToString());
        Assert.Equal("e:3//colour//:eq//Red", conjunction[2].ToString());
        Assert.True(conjunction.matches(Constraint.newInstance("n2:3//price//0//1")));

        // Swap replaces the price disjunction in place at index 1, so the old range no longer
        // matches.
        conjunction.swap(new Conjunction("n2:3//price//0//1"), new Conjunction("n2:3//price//1//3"));
        Assert.Equal("n2:3//price//1//3", conjunction[1].ToString());
        Assert.False(conjunction.matches(Constraint.newInstance("n2:3//price//0//1")));

        conjunction.cull(new Conjunction("e:3//colour//:eq//Green&c1=e:3//colour//:eq//Red"));
        Assert.Single(conjunction);
        // Only the price disjunction is left, printed as key c0 with its state URL-encoded in
        // lower-case hex.
        Assert.Equal("c0=n2%3a3%2f%2fprice%2f%2f1%2f%2f3", conjunction.ToString());

        Disjunction colours = new Disjunction(Constraint.newInstance("e:3//colour//:eq//Red"));
        // This Red matches the one already there despite its other flag number, so it replaces it
        // in place. Green is appended after a '.', and culling the flag-3 Red later removes the
        // flag-11 one.
        colours.merge(Constraint.newInstance("e:11//colour//:eq//Red"));
        colours.merge(Constraint.newInstance("e:3//colour//:eq//Green"));
        Assert.Equal("e:11//colour//:eq//Red.e:3//colour//:eq//Green", colours.ToString());
        colours.cull(Constraint.newInstance("e:3//colour//:eq//Red"));
        Assert.Equal("e:3//colour//:eq//Green", colours.ToString());
    }
}
