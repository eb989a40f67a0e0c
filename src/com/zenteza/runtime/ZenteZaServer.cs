using System;
using System.Net.Sockets;
using com.zenteza.runtime.exception;
using com.zenteza.runtime.query;
using com.zenteza.runtime.query.result;
using com.zenteza.www._2003._11.oneStep;
using com.zenteza.www._2003._11.oneStep.encodedTypes;

namespace com.zenteza.runtime
{
/// <summary>
/// Represents a OneStep/RelBubble server.
/// </summary>
/// <remarks>
/// Server objects are created during Connector creation. Developers will not normally
/// need to instantiate Server objects.
/// </remarks>
/// <seealso cref="ConnectorFactory"/>
/// <seealso cref="Connector"/>
public class ZenteZaServer {

   protected internal const int    MAX_READ_ATTEMPTS        = 3;       // max # of 1s read attempts
   protected internal const int    DELAY_BETWEEN_READ_ATTEMPT = 20;    // in milliseconds

   internal long deathTime;
   internal Uri _url;

   // -----------------------------------------------------------------------
   // Constructor
   // -----------------------------------------------------------------------

   /// <summary>
   /// Create a new ZenteZaServer. 
   /// </summary>
   /// <remarks>
   /// This constructor is rarely, if ever, used by clients.
   /// </remarks>
   internal ZenteZaServer(string server){
      if (server == null || server.Length == 0)
         throw new ArgumentError("server must be non-null and non-empty");
      deathTime = 0;

      // fix the server url if needded
      string fixed_server = server;
      if (!fixed_server.StartsWith("http://"))
         fixed_server = "http://" + fixed_server;
      try
      {
         _url = new Uri(fixed_server);
         string path = _url.AbsolutePath;
         if (path == null || path.Length == 0 || path == "/") {
            UriBuilder b = new UriBuilder(
               "http", 
               _url.Host, 
               _url.Port, 
               "/service");
            _url = b.Uri;
         }
      }
      catch (UriFormatException e)
      {
         // Report the caller's original text, not the prefixed one, and keep the parse error as
         // the cause.
         throw new ArgumentError(server+": invalid server host[:port] specification", e);
      }
   }

   /// <summary>
   /// Stringify a server.
   /// </summary>
   public override string ToString()
   {
      return _url.ToString();
   }
}
}
