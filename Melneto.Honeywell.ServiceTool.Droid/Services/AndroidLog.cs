/*
 * Sends each log message to the Android debug log under one fixed tag.
 */
using Android.Util;
using Melneto.Honeywell.ServiceTool.Logger;

namespace Droid.Services
{
    public class AndroidLog : ILog
    {
        public void Log(string msg)
        {
            Android.Util.Log.Debug("ServiceTool", msg);
        }
    }
}
