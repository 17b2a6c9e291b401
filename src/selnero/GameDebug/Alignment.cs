using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


using selnero;

namespace selnero.GameDebug
{
    /// <summary>
    /// 描画の場所決め方
    /// </summary>
    [Flags]
    public enum Alignment
    {
        /// <summary>指定なし</summary>
        None = 0x0,

        /// <summary>横（左）</summary>
        Left = 0x1,

        /// <summary>横（右）</summary>
        Right = 0x2,

        /// <summary>横（真ん中）</summary>
        HorizontalCenter = 0x4,

        /// <summary>縦（上）</summary>
        Top = 0x8,

        /// <summary>縦（下）</summary>
        Bottom = 0x10,

        /// <summary>縦（真ん中）</summary>
        VerticalCenter = 0x20,

        /// <summary>Top|Left</summary>
        TopLeft = Top | Left,

        /// <summary>Top|Right</summary>
        TopRight = Top | Right,

        /// <summary>Top|HorizontalCenter</summary>
        TopCenter = Top | HorizontalCenter,

        /// <summary>Bottom|Left</summary>
        BottomLeft = Bottom | Left,

        /// <summary>Bottom|Right</summary>
        BottomRight = Bottom | Right,

        /// <summary>Bottom|HorizontalCenter</summary>
        BottomCenter = Bottom | HorizontalCenter,

        /// <summary>VerticalCenter|Left</summary>
        CenterLeft = VerticalCenter | Left,

        /// <summary>VerticalCenter|Right</summary>
        CenterRight = VerticalCenter | Right,

        /// <summary>VerticalCenter|HorizontalCenter</summary>
        Center = VerticalCenter | HorizontalCenter,
    }
}
