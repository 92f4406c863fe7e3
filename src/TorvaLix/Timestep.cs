namespace TorvaLix
{
    public static class Timestep
    {
        /// <summary>
        /// When true the platformer components move in FixedUpdate, otherwise in Update.
        /// </summary>
        public static bool UseFixedUpdatePhysics = false;
    }
}
