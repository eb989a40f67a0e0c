using System;
using System.Collections;

namespace com.zenteza.runtime
{
/// <summary>
/// Creates Connectors that point to different OneStep servers.
/// </summary>
public class ConnectorFactory
{
   protected internal static Connector connectorSingleton;
   protected internal static ConnectorFactory singleton;

   /// <summary>
   /// Get the default instance of the ConnectorFactory.
   /// </summary>
   public static ConnectorFactory newInstance()
   {
      return singleton;
   }
   
   static ConnectorFactory()
   {
     singleton = new ConnectorFactory();
   }

   /// <summary>
   /// Create a new Connector for the given servers.
   /// </summary>
   public virtual Connector getConnector(IList servers,
                                         float timeoutSeconds,
                                         float retrySeconds)
   {
      return new Connector(servers, timeoutSeconds, retrySeconds);
   }

   /// <summary>
   /// Get the current Connector Singleton
   /// </summary>
   public Connector getConnectorSingleton(IList servers,
                                         float timeoutSeconds,
                                         float retrySeconds)
   {
      // Copy the caller's list so the cached Connector is built from its own list, which later
      // edits to the caller's list do not change.
      ArrayList temp = new ArrayList();
      temp.AddRange(servers);

      // Reuse the shared Connector only when servers match in the same order and both float
      // settings are exactly equal; any difference replaces it for every later caller.
      if (connectorSingleton != null && 
         AreEqual(temp, connectorSingleton.Servers) && 
         timeoutSeconds == connectorSingleton.TimeoutSeconds &&
         retrySeconds == connectorSingleton.RetrySeconds)
      {
         return connectorSingleton;
      }
      else
      {
         return connectorSingleton = new Connector(temp, timeoutSeconds, retrySeconds);
      }
   }

   /// <summary>
   /// Order-sensitive, element by element; a null element in a throws.
   /// </summary>
   protected internal bool AreEqual(IList a, IList b)
   {
      if (a.Count != b.Count)
         return false;

      for (int i = 0; i < a.Count; i++)
         if (!a[i].Equals(b[i]))
            return false;

      return true;
   }
}
}
