/*
 * An application exception type with static helpers that find the innermost exception and format
 * SOAP fault detail and stack traces for display.
 */
using System;
namespace com.zenteza.onestep.exception
{
	
	public class LayoutsException : System.Exception
	{
		public LayoutsException()
		{
		}
		
		public LayoutsException(string message)
			: base(message)
		{
		}

		public LayoutsException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
		
		public static System.Exception getRootCause(System.Exception e)
		{
			// Follows InnerException down to the deepest exception; for a null argument the loop
			// never runs and null is returned.
			for (System.Exception root = e; root != null; root = root.InnerException)
			{
				if (root.InnerException == null)
					return root;
			}
			return e;
		}
		
		public static System.String getDescription(System.Exception e)
		{
			System.String desc = "";
			// An exact type match, so subclasses of SoapException also give "".
			if (e.GetType() == typeof(System.Web.Services.Protocols.SoapException))
			{
                System.Web.Services.Protocols.SoapException soape = (System.Web.Services.Protocols.SoapException)e;
				if (soape.Detail != null)
					desc = "SOAP Error Detailes: " + soape.Detail.InnerText;
			}
			return desc;
		}
		
		public static System.String getHtmlStackTrace(System.Exception e)
		{
			System.String StackTraceInHtml = "";
            System.Exception root = getRootCause(e);
			// Uses the root cause's message and stack trace, adds SOAP detail text when present,
			// then turns each newline into a br tag.
			StackTraceInHtml = root.Message + "\n" + root.StackTrace + "\n";
			if (root.GetType() == typeof(System.Web.Services.Protocols.SoapException))
			{
                System.Web.Services.Protocols.SoapException soape = (System.Web.Services.Protocols.SoapException)root;
				if (soape.Detail != null)
					StackTraceInHtml += "SOAP Error Detailes:" + soape.Detail.InnerText;
			}
			StackTraceInHtml = StackTraceInHtml.Replace("\n", "<br>");
			return StackTraceInHtml;
		}
	}
}
