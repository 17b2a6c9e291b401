using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using selnero;

namespace selnero.GameDebug
{   [Flags]
    public enum AppendNumberOptions
    {
        /// <summary>Empty</summary>
        None = 0x0,

        /// <summary>(+) プラス記号の表示</summary>
        PositiveSign = 0x1,

        /// <summary>カンマを表示(1000単位で表示)</summary>
        NumberGroup = 0x2
    };


}
