using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace melrolor
{
    /// <summary>
    /// None is the default value. Prompt and Force only differ when no device is available.
    /// </summary>
    public enum StorageDeviceSelectorEventResponse
    {
        /// no reaction
        None,

        /// shows device selector dialog box when no device is available
        Prompt,

        /// forces device selection when no device is available
        Force
    }
}
