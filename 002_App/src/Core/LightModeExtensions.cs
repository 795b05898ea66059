/*
 * Maps each LightMode value to a fixed string key of the form "LightMode." + value name + "_name".
 * Six values have their own key, and every other value shares one fallback key.
 */
namespace Core
{
    public static class LightModeExtensions
    {
        public static string GetLightModeNameKey(this LightMode lightMode)
        {
            switch (lightMode)
            {
                case LightMode.Day:
                    {
                        return "LightMode.Day_name";
                    }
                case LightMode.Rain:
                    {
                        return "LightMode.Rain_name";
                    }
                case LightMode.Night:
                    {
                        return "LightMode.Night_name";
                    }
                case LightMode.Dusk:
                    {
                        return "LightMode.Dusk_name";
                    }
                case LightMode.Dawn:
                    {
                        return "LightMode.Dawn_name";
                    }
                case LightMode.Armageddon:
                    {
                        return "LightMode.Armageddon_name";
                    }
                // Any value without a case, including an integer cast to LightMode, gets the
                // Unknown key instead of an exception. A new enum member needs its own case here,
                // or it shares this key.
                default:
                    {
                        return "LightMode.Unknown_name";
                    }
            }
        }
    }
}
