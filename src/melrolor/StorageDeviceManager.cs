#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace melrolor
{
    /// <summary>
    /// The event arguments carrying the user's response to the device select dialog.
    /// </summary>
    public class StorageDeviceEventArgs : EventArgs
    {
        #region Properties
        /// <summary>
        /// Holds default(StorageDeviceSelectorEventResponse) until a value is assigned.
        /// </summary>
        private StorageDeviceSelectorEventResponse eventResponse;

        /// <summary> 
        /// The user's response to the device select dialog.
        /// </summary>
        public StorageDeviceSelectorEventResponse EventResponse
        {
            get { return eventResponse; }
            set { eventResponse = value; }
        }
        #endregion
    }

    /// <summary> 
    /// The event arguments for the StorageDeviceRequest event.
    /// </summary>
    public class StorageDevicePromptEventArgs : EventArgs
    {
        #region Properties
        /// <summary>
        /// False by default, so no prompt is requested unless this is set to true.
        /// </summary>
        private bool promptForDevice;

        /// <summary> 
        /// Whether a message should be displayed prompting the user to provide a storage device. 
        /// </summary>
        public bool PromptForDevice
        {
            get { return promptForDevice; }
            set { promptForDevice = value; }
        }
        #endregion
    }
}
