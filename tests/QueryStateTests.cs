/*
 * Checks Query's state string: properties set on a query, read back as State and parsed again by
 * createQuery, must give the same settings. Other tests cover repeated sort and page settings,
 * constraint indexes, term removal and malformed pairs. The shared connector is only used to
 * create queries and is never executed, so these tests need no running service. Test
 * parallelization is turned off for the whole assembly, so these tests and the live HTTP tests run
 * one at a time.
 */
using System.Collections;
using com.zenteza.runtime;
using com.zenteza.runtime.exception;
using com.zenteza.runtime.query;
using com.zenteza.runtime.query.constraint;
using Xunit;
using ET = com.zenteza.www._2003._11.oneStep.encodedTypes;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class QueryStateTests
{
    /// <summary>
    /// Only used for createQuery; its address is never contacted in this class.
    /// </summary>
    static readonly Connector connector = ConnectorFactory.newInstance().getConnector(new ArrayList { "127.0.0.1:1" }, 1, 1);

    [Fact]
    public void QueryBuiltThroughItsMembersSerializesToAStateThatParsesBackToTheSameSettings()
    {
        Query q = connector.createQuery();
        q.Text = "crème apple";
        q.RowsPerPage = 20;
        q.PageNumber = 2;
        q.PrimarySortByFeature = new SortFeature("price", SortFeature.Direction.DESCENDING);
        q.ViewByFeature = "category";
        q.AddColumnFeatures = new[] { "year", "colour" };
        q.SummarizeByFeatures = new[] { "colour" };
        q.EnableSearchWithin = true;
        q.setTruncation("name", 3, 5);
        q.Constraints.merge(new Disjunction(new Enumerated.Eq("category", "Fruit")));
        q.setData("origin", "home page");

        Query back = connector.createQuery(q.State);

        Assert.Equal("crème apple", back.Text);
        Assert.Equal(20, back.RowsPerPage);
        Assert.Equal(2, back.PageNumber);
        Assert.Equal("price", back.PrimarySortByFeature.Id);
        Assert.Equal(SortFeature.Direction.DESCENDING, back.PrimarySortByFeature.DirectionValue);
        Assert.Equal("category", back.ViewByFeature);
        Assert.Equal(new[] { "year", "colour" }, back.AddColumnFeatures);
        Assert.Equal(new[] { "colour" }, back.SummarizeByFeatures);
        Assert.True(back.EnableSearchWithin);
        Assert.Equal("name", back.getTruncationFeature());
        Assert.Equal(3, back.getTruncationCount());
        Assert.Equal(5, back.getTruncationTrigger());
        // The category constraint merged above must survive the round trip at index 0.
        Assert.Equal("e:11//category//:eq//Fruit", back.Constraints[0].ToString());
        Assert.Equal("home page", back.getData("origin"));
    }

    [Fact]
    public void SortingTheSameFeatureReversesItAndANewPrimarySortDemotesTheOldOne()
    {
        Query q = connector.createQuery();
        q.PrimarySortByFeature = new SortFeature("price", SortFeature.Direction.ASCENDING);
        // Setting the same feature as primary sort a second time flips its direction, so ascending
        // becomes descending.
        q.PrimarySortByFeature = new SortFeature("price", SortFeature.Direction.ASCENDING);
        Assert.Equal(SortFeature.Direction.DESCENDING, q.PrimarySortByFeature.DirectionValue);

        // The new primary sort has no direction given, yet reads back as DESCENDING. The previous
        // price sort moves to parameter s1 as "price//0".
        q.PrimarySortByFeature = new SortFeature("name");
        Assert.Equal("name", q.PrimarySortByFeature.Id);
        Assert.Equal(SortFeature.Direction.DESCENDING, q.PrimarySortByFeature.DirectionValue);
        Assert.Equal("price//0", q.getParam("s1"));
    }

    [Fact]
    public void SettingAStateParameterTwiceKeepsTheLastValue()
    {
        Query q = connector.createQuery();
        q.PageNumber = 0;
        q.RowsPerPage = 20;
        q.PageNumber = 1;
        // Only one page pair survives in the state, and it parses back as page 1, not the earlier
        // 0.
        Assert.Contains("p%2c1%2c0", q.State);
        Assert.Equal(1, connector.createQuery(q.State).PageNumber);
    }

    [Fact]
    public void TextWithoutTextStateDropsSearchWithinAndSearchFeatures()
    {
        Query q = connector.createQuery();
        // No text is set, so the parsed state drops both search-within and the search-by features.
        q.EnableSearchWithin = true;
        q.SearchByFeatures = new[] { "name" };
        Query back = connector.createQuery(q.State);
        Assert.False(back.EnableSearchWithin);
        Assert.Empty(back.SearchByFeatures);
    }

    [Fact]
    public void ConstraintsMayArriveOutOfOrder()
    {
        // Pairs c2 and c0 arrive without c1. The list is sized by the highest index, 2, which
        // gives three slots with null at index 1.
        Query q = connector.createQuery("c2=e%3a3%2f%2fcolour%2f%2f%3aeq%2f%2fRed&c0=e%3a3%2f%2fcategory%2f%2f%3aeq%2f%2fFruit");
        Assert.Equal(3, q.Constraints.Count);
        Assert.Null(q.Constraints[1]);
        Assert.Equal("e:3//colour//:eq//Red", q.Constraints[2].ToString());
    }

    [Fact]
    public void RemovingATermPointsAtItsMentionsConstraintAndTermOrFails()
    {
        // The c1 pair is a text mentions constraint carrying the labels "Red,apple" and the
        // lowercased terms "red,apple".
        Query q = connector.createQuery("c0=e%3a3%2f%2fcategory%2f%2f%3aeq%2f%2fFruit&c1=i%3a0%3btext%3b%3aall%3bRed%2capple%3bred%2capple%3b0%2c1%3b0+1");
        Mentions mentions = (Mentions)((Disjunction)q.Constraints[1])[0];
        Assert.Equal(new[] { "red", "apple" }, mentions.Terms);
        Assert.Equal(new[] { "Red", "apple" }, mentions.Labels);

        // Removing "apple" sets command to removeValue. attr1 is 1, the index of the mentions
        // constraint, and attr2 is 1, the position of the term among its terms.
        q.setTextRemoveTerm(mentions, "apple");
        Assert.Equal("removeValue", q.getParam("command"));
        Assert.Equal("1", q.getParam("attr1"));
        Assert.Equal("1", q.getParam("attr2"));
        Assert.Equal("apple", q.getTextRemoveTerm(mentions));

        Mentions other = (Mentions)Constraint.newInstance("i:0;text;:all;pie;pie;0;0");
        // A Mentions that is not among the query's constraints is refused with ArgumentError.
        Assert.Throws<ArgumentError>(() => q.setTextRemoveTerm(other, "pie"));
    }

    [Fact]
    public void ABadPairIsRefused()
    {
        // "c0=zz" cannot be read as a constraint, and two pairs with the same key c0 are refused
        // as well.
        Assert.Throws<ArgumentError>(() => connector.createQuery("c0=zz"));
        Assert.Throws<ArgumentError>(() => connector.createQuery("c0=e%3a3%2f%2fcolour%2f%2f%3aeq%2f%2fRed&c0=e%3a3%2f%2fcolour%2f%2f%3aeq%2f%2fBlue"));
        ET.KeyValPair pair = new ET.KeyValPair();
        pair.key = "c0";
        pair.value = "n:3//price//:<//cheap";
        // Building a Query from raw pairs reports a bad value as WebServiceError, not
        // ArgumentError, and the message contains "Bad query state pair".
        WebServiceError e = Assert.Throws<WebServiceError>(() => new Query(new[] { pair }));
        Assert.Contains("Bad query state pair", e.Message);
    }
}
