/*
 * Builds the fixed reflash order: file verification, then waiting for the button press, then
 * starting the update. ReflashTasks exposes this same queue instance, so a caller that changes it
 * changes the stored order.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.Combox.ReflashTasks;
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash.Combox
{
    public class ComboxReflashStore
    {
        private readonly Queue<ReflashTask> _reflashTasks;
        public Queue<ReflashTask> ReflashTasks => _reflashTasks;

        public ComboxReflashStore(ComboxFileVerification fileVerification, ComboxWaitForButtonPress waitForButtonPress, ComboxOTAConfirmed otaConfirmed)
        {
            _reflashTasks = new Queue<ReflashTask>(new ReflashTask[] { fileVerification, waitForButtonPress, otaConfirmed });
        }
    }
}
