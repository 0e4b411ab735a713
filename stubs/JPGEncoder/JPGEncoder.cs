// Stand-in for the JPG encoder script the photo system keeps a reference to; the game calls none of its members.
public class JPGEncoder
{
}
