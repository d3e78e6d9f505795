/// <summary>
/// Keeps tuning numbers as const fields in nested static classes. C# copies each const value into
/// the code that reads it, so a change only takes effect once that code is rebuilt.
/// </summary>
public static class DesignValues
{
    public static class Objects
    {
        public const float ObjectMaxVelocity = 2000f;
        /// <summary>
        /// Set below ObjectMaxVelocity (800 against 2000), so an object can go faster than this
        /// threshold without reaching the velocity cap.
        /// </summary>
        public const float ExplodeThresholdVelocity = 800f;
    }
    
    public static class PlayerFeel
    {
        public const float RatioForSingleAxis = 0.6f;
        
        public const float RocketBaseForceAdd = 2000f;
        public const float RocketBrakingForceAdd = 0f;
        
        public const float RocketJustBrakedImpulse = 20000f;
        public const float RocketIgniteImpulse = 70000f;
        
        public const float DadMaxVelocity = 1500.0f;
        public const float DadMaxVelocityAfterIgnition = 4000f;
    }
}
