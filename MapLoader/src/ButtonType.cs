using Microsoft.Xna.Framework;

namespace MapLoader {
    /// <summary>
    /// The types of buttons that exist. WeightSwitch doesn't exist yet!
    /// </summary>
    public enum ButtonType {
        /// <summary>
        /// Stored as an int from version 15, so order of members must not change.
        /// </summary>
        SinglePress,
        Toggle,
        RepeatedPress,
        WeightSwitch
    }
    /// <summary>
    /// The two states of doors
    /// </summary>
    public enum DoorType {
		/// <summary>
		/// Saved as an int; reordering would change the meaning of existing files.
		/// </summary>
		START,
		END
    }
    /// <summary>
    /// All of the valid enemies
    /// </summary>
    public enum EnemyType {
        /// <summary>
        /// Saved as an int by enemies and spawners; keep the order.
        /// </summary>
        Climber,
        Walker,
        Pacer,
        Flyer
    }

    /// <summary>
    /// Popup markers come in different varieties, sometimes fading transparently over time.
    /// </summary>
    public enum PopupType { Normal, Instructions, Before, After }
	public enum AIWaypointType { START, END}
}
