/*
 * Groups one loaded sound effect with its lookup name, a playable instance, and the emitter and
 * listener used for positional playback.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion
namespace selnero
{
    /// <summary>
    /// SEの保持クラス
    /// </summary>
    public class Snd
    {
        public string iName;
        public SoundEffect soundeffect;
        public SoundEffectInstance seIns;
        public AudioEmitter emitter;
        public AudioListener listener;
    };
}
