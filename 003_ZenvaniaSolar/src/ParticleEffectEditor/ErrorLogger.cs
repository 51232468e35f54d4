/*
 * Collects the message of each MSBuild error raised during a build so the caller can read them
 * afterwards. Initialize subscribes to the event source's error event, and each error appends its
 * text to a list exposed through Errors. Parameters and verbosity are only stored and returned.
 */
using System.Collections.Generic;
using Microsoft.Build.BuildEngine;

namespace Zenvania.Solar.ParticleEffectEditor
{
    class ErrorLogger : Microsoft.Build.Framework.ILogger
    {
        private List<string> errors = new List<string>();

        Microsoft.Build.Framework.LoggerVerbosity verbosity = Microsoft.Build.Framework.LoggerVerbosity.Normal;
        string parameters;

        public void Initialize(Microsoft.Build.Framework.IEventSource eventSource)
        {
            // A null event source means nothing is subscribed, so Errors stays empty.
            if (null != eventSource)
            {
                // Register for error events
                eventSource.ErrorRaised += new Microsoft.Build.Framework.BuildErrorEventHandler(ErrorRaised);
            }
        }


        public void Shutdown()
        {
        }

        private void ErrorRaised(object sender, Microsoft.Build.Framework.BuildErrorEventArgs e)
        {
            errors.Add(e.Message);
        }

        /// <summary>
        /// Returns the live list rather than a copy, so messages from later builds are appended to
        /// it.
        /// </summary>
        public List<string> Errors
        {
           get { return errors; }
        }


        string Microsoft.Build.Framework.ILogger.Parameters
        {
           get { return parameters; }
           set { parameters = value; }
        }

        Microsoft.Build.Framework.LoggerVerbosity Microsoft.Build.Framework.ILogger.Verbosity
        {
           get { return verbosity; }
           set { verbosity = value; }
        }
    }
}
