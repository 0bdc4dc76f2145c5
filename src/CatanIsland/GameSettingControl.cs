namespace CatanIsland
{
    /// <summary>
    /// Created on first call; every later call returns this same object, so values set before the
    /// scene loads are still there when the game starts.
    /// </summary>
    public class GameSettingControl
    {
        public GameMode mode = GameMode.Guide;
        public int playerNum = 3;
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
