/*
 * Configures log4net from the XML file named by the log4net-config-file app setting, resolved
 * through the current HTTP context and watched for changes. A missing setting, a missing file or
 * any exception only produces a console message.
 */
using System.Configuration;
using log4net;
using log4net.Config;
using System.Web;
using System.IO;
using System;

namespace com.zenteza.onestep.logger
{
    public class SetupLog
    {
    	
    	public static void  Setup()
    	{
            try
			{
				string logfile = "";
                string filePath = ConfigurationSettings.AppSettings["log4net-config-file"];
                if (filePath != null && filePath.Length > 0)
                    logfile = System.Web.HttpContext.Current.Server.MapPath(filePath);
                if ((logfile.Length > 0) && (File.Exists(logfile)))
                    XmlConfigurator.ConfigureAndWatch(new FileInfo(logfile));
                else
                    Console.WriteLine("LOGGING: log4j-init-file parameter isn't specified in web.config or file doesn't exist.");
			}
			catch (System.Exception ex)
			{
				System.Console.WriteLine("WARNING: Logger intialization failed. " + ex.Message);
			}
		}
    }
}
