/// <summary>
/// The rest of the app reaches the movie player through this, once the player has woken.
/// </summary>
public static class ArgosyMoviePlayerBinding
{
    public static MovieController movieController;
}
