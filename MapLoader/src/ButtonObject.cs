using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.IO;

namespace MapLoader
{
    /// <summary>
    /// Buttons can be pressed or killed, and toggle objects of a certain type
    /// </summary>
    public class ButtonObject : MapObject
    {
        /// <summary>
        /// Defaults match a map read at an old version: no targets, upright, and a toggle.
        /// </summary>
        public ButtonObject(Vector2 position) : base(position)
		{
			targetNumbers = new List<int>() ;
            rotation = 0;
            type = ButtonType.Toggle;
		}
        /// <summary>
        /// Whether the attached button starts toggled or not toggled.
        /// </summary>
        public bool startState;
        /// <summary>
        /// Whether this button is a switch, or just shiny
        /// </summary>
        public ButtonType type;
        /// <summary>
        /// In degrees clockwise, this is how far the button has been rotated from 
        /// the ground.
        /// </summary>
        public double rotation;
        /// <summary>
        /// Which objects this button toggles or toggles once. If it's a door, it'll open, if it's a enemy, it's off, if it's a ButtonTarget, it activates it.
        /// </summary>
        public List<int> targetNumbers;
        /// <summary>
        /// Negative means not attached; old files load as -1.
        /// </summary>
        public int attachedToN;
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {
            ButtonObject r = new ButtonObject(new Vector2(
                    read.ReadInt32(),
                    read.ReadInt32()));
            r.startState = read.ReadBoolean();

            // From version 15 the type is a full enum; earlier files stored one bool, true for
            // toggle, false for single press.
            if (version >= 15)
            {
                r.type = (ButtonType)read.ReadInt32();
            }
            else
            {
                bool wasToggle = read.ReadBoolean();
                if (wasToggle)
                {
                    r.type = ButtonType.Toggle;
                }
                else
                {
                    r.type = ButtonType.SinglePress;
                }
            }
            // Rotation is a double from version 8; older buttons are upright.
            if (version >= 8)
            {
                r.rotation = read.ReadDouble();
            }
            else
            {
                r.rotation = 0;
            }
            // Version 4 and later store a count then that many target numbers; version 3 stored
            // exactly one target; earlier files have none.
            if (version >= 4)
            {
                int targetCount = read.ReadInt32();
                
                for (int cnt = 0; cnt < targetCount; cnt++)
                {
                    r.targetNumbers.Add(read.ReadInt32());
                }
            }
            else if (version >= 3)
            {
                r.targetNumbers.Add(read.ReadInt32());
            }
            // attachedToN only exists from version 10; older buttons read as unattached (-1).
            if (version >= 10)
            {
                r.attachedToN = read.ReadInt32();
            }
            else
            {
                r.attachedToN = -1;
            }
            
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            write.Write((int)position.X);
            write.Write((int)position.Y);

            write.Write(startState);
            write.Write((int)type);
            write.Write(rotation);
            // Count first so the reader knows how many target numbers follow; an empty list writes
            // just 0.
            write.Write(this.targetNumbers.Count);
            for (int cnt = 0; cnt < this.targetNumbers.Count; cnt++ )
            {
                write.Write(this.targetNumbers[cnt]);
            }
            // Any negative value is normalised to -1 so the file holds one sentinel for "not
            // attached".
            if (attachedToN < 0)
            {
                write.Write(-1);
            }
            else
            {
                write.Write(attachedToN);
            }
        }
    }
}
