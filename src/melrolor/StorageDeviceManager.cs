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

    /// <summary>
    /// Keeps the storage device the player picked. The selector is shown and its result and a
    /// lost device are reported from Update, on the game thread; after DeviceSelectorCanceled
    /// or DeviceDisconnected an EventResponse of Prompt or Force shows the selector again.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        #region Fields
        private Microsoft.Xna.Framework.Storage.StorageDevice device;
        private bool showSelector = false;
        private IAsyncResult selectorResult;
        #endregion

        #region Events
        public event EventHandler DeviceSelected;
        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;
        #endregion

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Null until a device is selected, and again once it is disconnected.
        /// </summary>
        public Microsoft.Xna.Framework.Storage.StorageDevice Device
        {
            get { return device; }
        }

        /// <summary>
        /// The selector opens on the next Update that finds the Guide closed.
        /// </summary>
        public void PromptForDevice()
        {
            showSelector = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (device != null && !device.IsConnected)
            {
                device = null;
                StorageDeviceEventArgs args = new StorageDeviceEventArgs();
                if (DeviceDisconnected != null)
                    DeviceDisconnected(this, args);
                HandleEventResponse(args);
            }

            if (showSelector && selectorResult == null && !Guide.IsVisible)
            {
                showSelector = false;
                selectorResult = Guide.BeginShowStorageDeviceSelector(null, null);
            }

            // A cancelled selector gives no device.
            if (selectorResult != null && selectorResult.IsCompleted)
            {
                device = Guide.EndShowStorageDeviceSelector(selectorResult);
                selectorResult = null;

                if (device != null)
                {
                    if (DeviceSelected != null)
                        DeviceSelected(this, EventArgs.Empty);
                }
                else
                {
                    StorageDeviceEventArgs args = new StorageDeviceEventArgs();
                    if (DeviceSelectorCanceled != null)
                        DeviceSelectorCanceled(this, args);
                    HandleEventResponse(args);
                }
            }

            base.Update(gameTime);
        }

        private void HandleEventResponse(StorageDeviceEventArgs args)
        {
            if (args.EventResponse == StorageDeviceSelectorEventResponse.Prompt ||
                args.EventResponse == StorageDeviceSelectorEventResponse.Force)
            {
                showSelector = true;
            }
        }
    }
}
