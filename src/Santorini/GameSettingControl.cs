/*
 * Holds one shared set of match settings (mode, player count, title and timeout in seconds),
 * created on the first Instance call.
 */
using UnityEngine;

namespace Santorini
{
    public class GameSettingControl
    {
        public GameMode mode = GameMode.Online;
        public int playerNum = 2;
        public string title;
        public int timeout = 0;//单位秒

        static GameSettingControl settingControl;
        private GameSettingControl()
        {
        }

        public static GameSettingControl Instance()
        {
            if (settingControl == null)
            {
                settingControl = new GameSettingControl();
            }
            return settingControl;
        }
    }
}
