/*
 * Exception carrying the translated server error text that PreviewService throws when a preview
 * fails.
 */
using System;

namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
	public class PreviewException : System.ApplicationException
	{
		public PreviewException(string message) : base(message)
		{ }

	}
}
