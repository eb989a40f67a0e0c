using System;
using System.Threading;
using log4net;

namespace com.zenteza.runtime
{
    /// <summary>
    /// This class should be used only within Connector for debug purposes,
    /// It will provide performance metrics
    /// </summary>
	public class Timer
	{
        /// <summary>
        /// thread.CurrentThread.Name may have conflicts - it is settable 
        /// In case we are lazy enough just let us be sure we have something
        /// for cases when no thread name is set anywhere
        /// </summary>
        public static void setUniqueThreadName()
        {
            // A thread name can be set only once, so only unnamed threads get one. Random is not
            // thread-safe, hence the lock, and the random names are not guaranteed unique.
            if (Thread.CurrentThread.Name == null)
                lock (random)
                    Thread.CurrentThread.Name = random.Next().ToString();
        }

        public static Int64 now()
        {
            // Returns ticks of 100 ns, not milliseconds. elapsed divides them, so 25,000,000 ticks
            // print as 2500ms.
            return DateTime.Now.Ticks;
        }
	
		/// <summary>
		/// t0 must come from now() so that both values are in ticks.
		/// </summary>
		public static void elapsed(Int64 t0, string op)
		{	 
            Int64 t1 = Timer.now();
            string threadName = Thread.CurrentThread.Name;
        
			logger.Debug("Performance counter " + op + ": " + 
						(t1 - t0)/TimeSpan.TicksPerMillisecond + "ms. Thread: " + threadName);		
		}
        protected static Random random = new Random();	
		protected static ILog logger = LogManager.GetLogger(typeof(Timer));        
	}
}
