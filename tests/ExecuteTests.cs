/*
 * Runs queries end to end through connectors made by ConnectorFactory, against a query service on
 * a port taken from an environment variable, with 8080 as the default. One test searches for text
 * and reads the drill-down tallies. It then feeds the resolved query state back into createQuery
 * and adds a constraint. Other tests check how a connector moves past or fails on unreachable
 * addresses, how a SOAP fault surfaces, and when the factory reuses a connector. A nested
 * Connector subclass uses inherited members to drive the dead-server bookkeeping directly.
 */
using System;
using System.Collections;
using com.zenteza.runtime;
using com.zenteza.runtime.exception;
using com.zenteza.runtime.query;
using com.zenteza.runtime.query.constraint;
using com.zenteza.runtime.query.result;
using Xunit;

// Against the OneStep stand-in that the README's test command starts.
public class ExecuteTests
{
    public static readonly string Port = Environment.GetEnvironmentVariable("ONESTEP_PORT") ?? "8080";
    public static readonly string StandIn = "127.0.0.1:" + Port + "/service/QueryService.asmx";
    /// <summary>
    /// Port 1 on the local host is expected to refuse connections, so this address acts as a server
    /// that is always dead.
    /// </summary>
    const string Dead = "127.0.0.1:1";

    static string[] Column(ResultSet rs, int c)
    {
        // Converts each row's value in column c to a string; for the first query, column 0 gives
        // the four product names in row order.
        return Array.ConvertAll(rs.Table.FeatureRows, row => row.FeatureValues[c].ToString());
    }

    static TallyFeature.Value ValueOf(TallyFeature feature, string value)
    {
        // Returns the first tally value whose FeatureValue equals the string, or null when none
        // does; the string is the receiver of Equals, so the feature value itself may be of any
        // type.
        return Array.Find(feature.Values, v => value.Equals(v.FeatureValue));
    }

    [Fact]
    public void ExecuteAnswersTheTextAndThenTheDrillDownValueAdded()
    {
        Connector connector = ConnectorFactory.newInstance().getConnector(new ArrayList { StandIn }, 10, 10);
        Query query = connector.createQuery();
        query.Text = "apple";
        ResultSet rs = connector.execute(query).MainResultSet;

        Assert.Equal(new[] { "Red apple", "Green apple", "Apple pie", "Apple juice" }, Column(rs, 0));
        Assert.Equal(4, rs.PageContext.TotalItems);
        TallyFeature category = rs.DrillDown[0];
        Assert.True(category.IsTabFeature);
        Assert.Equal(2, ValueOf(category, "Fruit").TallyCount);
        Assert.Equal(1, ValueOf(category, "Drinks").TallyCount);

        // Starting from ResolvedQueryState carries the text "apple" into the next query, which is
        // why TextHistory still holds it below.
        Query next = connector.createQuery(rs.ResolvedQueryState);
        next.Constraints.merge(new Disjunction(ValueOf(category, "Fruit").getConstraint(category.Id)));
        rs = connector.execute(next).MainResultSet;

        Assert.Equal(new[] { "Red apple", "Green apple" }, Column(rs, 0));
        // Two items at 10 rows per page fit on one page, so there is 1 page and the last row is 2.
        Assert.Equal(new[] { 2, 1, 2 }, new[] { rs.PageContext.TotalItems, rs.PageContext.TotalPages, rs.PageContext.EndRow });
        Assert.Equal("Fruit", rs.DrillSideways[0].ConstrainedValue.FeatureValue);
        Assert.Equal(new[] { "apple" }, rs.ResolvedQuery.TextHistory);
        Assert.True(rs.ResolvedQuery.Constraints.matches(ValueOf(category, "Fruit").getConstraint(category.Id)));
    }

    [Fact]
    public void ADeadServerIsSetAsideAndOnlyDeadServersFail()
    {
        Connector connector = ConnectorFactory.newInstance().getConnector(new ArrayList { Dead, StandIn }, 10, 60);
        // The dead first address must not make any of the three calls fail, because execute moves
        // on to the next server.
        for (int i = 0; i < 3; i++)
            Assert.NotNull(connector.execute(connector.createQuery()).MainResultSet);
        Assert.Contains("QueryService.asmx", connector.ActiveServer.ToString());
        Assert.Contains("QueryService.asmx", connector.ActiveServer.ToString());

        Connector dead = ConnectorFactory.newInstance().getConnector(new ArrayList { Dead, "127.0.0.1:2" }, 10, 60);
        // When every address is dead, or the only one is, execute throws WebServiceError instead
        // of returning a result.
        Assert.Throws<WebServiceError>(() => dead.execute(dead.createQuery()));
        Connector single = ConnectorFactory.newInstance().getConnector(new ArrayList { Dead }, 10, 60);
        Assert.Throws<WebServiceError>(() => single.execute(single.createQuery()));
    }

    class DeadServers : Connector
    {
        public DeadServers() : base(new ArrayList { Dead, "127.0.0.1:2", "127.0.0.1:3" }, 10, 0) {}

        public int ResurrectAll()
        {
            // Marks the current server dead until none is active, so every address ends up among
            // the dead ones.
            while (hasActiveServers())
                setCurrentServerAsDead();
            // With the last constructor argument 0, a 10 ms pause is expected to be enough for
            // resurrectOldDeadServers to bring back all three.
            System.Threading.Thread.Sleep(10);
            resurrectOldDeadServers();
            return _activeServers.Count;
        }
    }

    [Fact]
    public void EveryDeadServerPastItsRetryIntervalIsResurrected()
    {
        Assert.Equal(3, new DeadServers().ResurrectAll());
    }

    [Fact]
    public void ASoapFaultIsAWebServiceErrorWithoutShopping()
    {
        // The address is listed twice, and the fault must still be raised rather than retried on
        // the second entry. The plain query afterwards shows the connector remains usable.
        Connector connector = ConnectorFactory.newInstance().getConnector(new ArrayList { StandIn, StandIn }, 10, 60);
        Query query = connector.createQuery();
        // The test expects this sort by "weight" to make the service answer with a SOAP fault,
        // which execute wraps as the inner exception of a WebServiceError.
        query.PrimarySortByFeature = new com.zenteza.runtime.query.SortFeature("weight", 1);
        WebServiceError e = Assert.Throws<WebServiceError>(() => connector.execute(query));
        Assert.IsAssignableFrom<System.Web.Services.Protocols.SoapException>(e.InnerException);
        Assert.NotNull(connector.execute(connector.createQuery()).MainResultSet);
    }

    [Fact]
    public void TheSingletonIsKeptForTheSameSettingsOnly()
    {
        ConnectorFactory factory = ConnectorFactory.newInstance();
        Connector first = factory.getConnectorSingleton(new ArrayList { StandIn }, 10, 10);
        Assert.Same(first, factory.getConnectorSingleton(new ArrayList { StandIn }, 10, 10));
        // Changing either number or the server list gives a new connector; only identical settings
        // return the kept instance.
        Assert.NotSame(first, factory.getConnectorSingleton(new ArrayList { StandIn }, 5, 10));
        Assert.NotSame(first, factory.getConnectorSingleton(new ArrayList { StandIn, Dead }, 10, 10));
    }
}
