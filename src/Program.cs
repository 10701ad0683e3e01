namespace Diplomatie
{
    /// <summary>
    /// Entry point; Game1 is disposed when Run returns.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 G = new Game1())
            {
                // FirstInit must run before Run starts the game loop.
                G.FirstInit();
                G.Run();
            }
        }
    }
}
