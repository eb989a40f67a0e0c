using System;
using System.Collections;
using System.Runtime.CompilerServices;

using log4net;

using com.zenteza.runtime.exception;
using com.zenteza.runtime.query;
using com.zenteza.runtime.query.result;
using com.zenteza.www._2003._11.oneStep;
using com.zenteza.www._2003._11.oneStep.encodedTypes;

namespace com.zenteza.runtime {

/// <summary>
/// Once the environment is properly set up the user can create 
/// a Connector, which creates Query objects.
/// </summary>
public class Connector{
   private readonly ILog logger = LogManager.GetLogger(typeof(Connector));
   
   /// <summary>
   /// getSearchResult retries while its recursion count is below this, so one request can make up
   /// to six tries in all (count 0 through 5).
   /// </summary>
   protected internal const int  MAX_SHOPPING_ATTEMPTS      = 5;

   protected internal IList servers; // Type: string (host[:port])
   protected internal string username;
   protected internal string password;

   /// <summary>
   /// Servers move between these two lists as they fail and as their retry interval passes.
   /// </summary>
   protected internal IList _activeServers = null;
   protected internal IList _deadServers   = null;
   /// <summary>
   /// Index of the server last returned by ActiveServer.
   /// </summary>
   protected internal int _ptrActive  = 0;
   protected internal int _ptrDead    = 0;
   protected internal long _retryMsecs   = 0;  // in milliseconds
   protected internal int _timeoutMsecs  = 0;  // in milliseconds

   protected internal Connector(IList servers,
                                float timeoutSeconds,
                                float retrySeconds){
      this.servers = servers;
      _activeServers = new ArrayList();
      _deadServers   = new ArrayList();
      string buf = "Will distribute load between these servers: ";
      for (int i=0;i<servers.Count;i++){
         ZenteZaServer server = new ZenteZaServer((string)servers[i]);
         _activeServers.Add(server);
         buf += server + "; ";
      }
      logger.Info(buf);
      _ptrActive = 0;
      _ptrDead = 0;
      // Converts seconds to milliseconds with truncation: 2.5 s becomes 2500 ms, and 0.0005 s
      // becomes 0.
      _retryMsecs = (long)(retrySeconds*1000);
      _timeoutMsecs = (int)(timeoutSeconds*1000);      
   }

   /// <summary>
   /// The collection of server specifications this Connector was created with. 
   /// </summary>
   public IList Servers
   {
      get
      {
         return servers;
      }
   }

   /// <summary>
   /// Amount of time at which to timeout during a query. 
   /// This is the maximum amount of time to wait for a result from the server.
   /// </summary>
   public float TimeoutSeconds
   {
      get
      {
         return (float)_timeoutMsecs/1000;
      }
   }

   /// <summary>
   /// The minimum retry interval if a connection to a particular
   /// OneStep fails.
   /// </summary>
   public float RetrySeconds
   {
      get
      {
         return (float)_retryMsecs/1000;
      }
   }

/// <summary>
/// Specify security credentials for a secure OneStep server.
/// </summary>
/// <param name="username">login name</param>
/// <param name="password">corresponding password</param>
/// <remarks>
/// OneStep may be created with a secure port. In this mode OneStep
/// should be passed a username and password with the appropriate access privileges on OneStep.
/// <p/>
/// This method will set both the username and password at once.
/// </remarks>
   public void setCredentials(string username, string password){
      this.username = username;
      this.password = password;
   }
/// <seealso cref="setCredentials(string,string)"/>
   public string Username
   {
      get
      {
         return username;
      }
      set
      {
         username = value;
      }
   }
/// <seealso cref="setCredentials(string,string)"/>
   public string Password
   {
      get
      {
         return password;
      }
      set
      {
         password = value;
      }
   }
   /// <summary>
   /// Create a new Query object.
   /// </summary>
   /// <returns>a new query, or null if unable to create the query</returns>
   public virtual Query createQuery()
   {
      try
      {
         // An ArgumentError from the Query constructor becomes a null result here, while the
         // overload taking a state lets it propagate.
         return new Query(this, null);
      }
      catch (ArgumentError)
      {
      }
      return null;
   }

   /// <summary>
   /// Create a new Query object from a query state.
   /// </summary>
   /// <param name="state">the query state</param>
   /// <returns>a new query</returns>
   public virtual Query createQuery(string state)
   {
      return new Query(this, state);
   }

   /// <summary>
   /// Execute the query and return the result.
   /// </summary>
   /// <param name="query">The exact state of query=""</param>
   /// <returns>Object containing the result of the query</returns>
   public virtual QueryResult execute(Query query)
   {
      string dq = query.State;
      logger.Debug("OneStep CGI: "+dq);
      return new QueryResult(getSearchResult(query.State, 0));
   }

   /// <summary>
   /// Close the http connection. This will result in a SessionExpired exception
   /// being thrown when a connection parameter is passed to the OneStep server.
   /// </summary>
   /// <remarks>
   /// This method is provided only for legacy support. Since OneStep 7.8
   /// the HTTP connection is never closed on the server side, and so
   /// NO ACTION here is required.
   /// </remarks>
   /// <seealso cref="IsClosed"/>
   public virtual void close()
   {
      // NOP
   }

   /// <seealso cref="close"/>
   public virtual bool IsClosed
   {
      get
      {
         return false; // NOP
      }
   }

   /// <seealso cref="execute"/>
   protected internal virtual SearchResult getSearchResult(string cgi, int nbRecursion)
   {
      // Runs first so that servers whose retry interval has passed can serve this request.
      resurrectOldDeadServers();

      if (!hasActiveServers())
      {
         string errMsg = "No active server is available, or the available servers failed to process the request. See the OneStep server log for details.";
         throw new WebServiceError(errMsg);
      }

      ZenteZaServer server = ActiveServer;
      logger.Debug("Using: "+server);

      long start = Timer.now();
      try
      {
         QueryService queryService = new QueryService();
         queryService.Url = server._url.ToString();
         queryService.Timeout = _timeoutMsecs;
         queryService.Credentials = new System.Net.NetworkCredential(username, password);

         return queryService.getSearchResult(cgi);
      }
      catch (System.Web.Services.Protocols.SoapException e)
      {
         // This is already a server exception, we should not attempt to resend the query again
         throw new WebServiceError(
            "OneStep server failed to process the request. See the OneStep server log for details.", e);
      }
      catch (System.Exception e)
      {
         // Any failure other than a SOAP fault marks the current server dead and tries the next
         // one. The test uses the configured server count, not the active count, so with a single
         // server the failure is thrown at once and that server is never marked dead.
         if (nbRecursion < MAX_SHOPPING_ATTEMPTS)
         {
            if (servers.Count > 1)
            {
               logger.Warn("Exception: " + e.Message);
               setCurrentServerAsDead();
               logger.Debug("Shopping...");
               return getSearchResult(cgi, nbRecursion + 1);
            }
            else
               throw new WebServiceError(
                  "OneStep server is not available or failed to process the request. See the OneStep server log for details.", e);
         }
         else
            throw new WebServiceError(
               "OneStep server is not available or failed to process the request. Retry count exceeded, giving up.", e);
      }
   }

   protected internal virtual bool hasActiveServers()
   {
      return _activeServers.Count > 0;
   }

   /// <summary>
   /// Round robin. The pointer advances before the read, so with three active servers a new
   /// Connector hands out indices 1, 2, 0, 1 and so on.
   /// </summary>
   public virtual ZenteZaServer ActiveServer
   {
      [MethodImpl(MethodImplOptions.Synchronized)]
      get
      {
         if (!hasActiveServers())
            return null;

         _ptrActive++;
         if (_ptrActive >= _activeServers.Count)
            _ptrActive = 0;
         lock (_activeServers.SyncRoot)
         {
            return (ZenteZaServer) _activeServers[_ptrActive];
         }
      }
   }

   protected virtual ZenteZaServer removeFromArray(IList array, int index)
   {
      if (array == null || index < 0 || index >= array.Count) 
         return null;

      // Keeps the next ActiveServer advance on the server after the removed one. Removing index 2
      // of [a,b,c,d] with pointer 2 leaves pointer 1, and the next call returns d.
      if (array == _activeServers && _ptrActive >= index && _ptrActive > 0)
         _ptrActive--;

      lock(array.SyncRoot)
      {
         object o = array[index];
         array.RemoveAt(index);
         return (ZenteZaServer) o;
      }
   }

   public virtual bool addToArray(IList array, ZenteZaServer s)
   {
      if (array == null || s == null) 
         return false;

      lock(array.SyncRoot)
      {
         // ArrayList.Add returns the new index, so this is true whenever the add succeeds.
         return -1 != array.Add(s);
      }
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   protected internal virtual void setCurrentServerAsDead()
   {
      if (_ptrActive >= 0)
      {
         // Removes the server at _ptrActive, which is the one last handed out if no other
         // ActiveServer call ran in between.
         ZenteZaServer s = removeFromArray(_activeServers, _ptrActive);
         logger.Info("Setting "+s+" as dead");
         // Milliseconds derived from DateTime ticks, the same unit resurrectOldDeadServers uses
         // when comparing against _retryMsecs.
         s.deathTime = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
         addToArray(_deadServers, s);
      }
   }

   /// <summary>
   /// Moves the dead server at _ptrDead to the end of the active list. Not synchronized itself; it
   /// relies on being called from resurrectOldDeadServers.
   /// </summary>
   protected internal virtual void resurrectCurrentDeadServer()
   {
      if (_ptrDead >= 0) 
      {
         ZenteZaServer s = removeFromArray(_deadServers, _ptrDead);
         logger.Info("Resurrecting "+s);
         addToArray(_activeServers, s);
      }	
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   protected internal virtual void resurrectOldDeadServers()
   {
      _ptrDead = 0;
      // _ptrDead is not advanced after a resurrection because the next dead server shifts into the
      // same index.
      while (_ptrDead < _deadServers.Count)
      {
         ZenteZaServer s = (ZenteZaServer) _deadServers[_ptrDead];
         // The server must have been dead strictly longer than the retry interval. With a retry of
         // 0 it returns on the next request once at least a millisecond has passed.
         if (System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - s.deathTime > _retryMsecs)
            resurrectCurrentDeadServer();
         else
            _ptrDead++;
      }
   }
}
}
