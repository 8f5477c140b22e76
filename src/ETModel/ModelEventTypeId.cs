/*
 * String constants for model-layer event types. Each value is identical to its field name.
 */
namespace ETModel
{
    public class ModelEventTypeId
    {
        //-----------------------------------UIEvent--------------------------------------//
        //摇杆按下
        public const string UI_JOYSTICK_DOWN = "UI_JOYSTICK_DOWN";

        //摇杆松开
        public const string UI_JOYSTICK_UP = "UI_JOYSTICK_UP";

        public const string UI_JOYSTICK_VALUE = "UI_JOYSTICK_VALUE";

        public const string SDK_MESSAGE = "SDK_MESSAGE";
    }
}
