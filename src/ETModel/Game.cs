namespace ETModel
{
    /// <summary>
    /// The framework's global access points: the scene entity holding the global components, the
    /// system that drives them and runs events, the hot-fix's frame delegates, and the UI event
    /// broadcaster. Each is created on first use and lives for the whole process.
    /// </summary>
    public static class Game
    {
        private static SceneEntity scene;

        private static GameSystem system;

        private static Hotfix hotfix;

        private static ModelEventManager eventManager;

        public static SceneEntity Scene
        {
            get
            {
                if (scene == null)
                {
                    scene = ObjectFactory.Create<SceneEntity>(false);
                }
                return scene;
            }
        }

        public static GameSystem System
        {
            get
            {
                if (system == null)
                {
                    system = new GameSystem();
                }
                return system;
            }
        }

        public static Hotfix Hotfix
        {
            get
            {
                if (hotfix == null)
                {
                    hotfix = new Hotfix();
                }
                return hotfix;
            }
        }

        public static ModelEventManager EventManager
        {
            get
            {
                if (eventManager == null)
                {
                    eventManager = new ModelEventManager();
                }
                return eventManager;
            }
        }
    }
}

// UIJoystick.cs opens with `using Game;`, so a namespace of that name must exist. It holds
// nothing, and inside namespace ETModel the name Game still means the class above.
namespace Game
{
}
