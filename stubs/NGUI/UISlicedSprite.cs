// Stand-in for NGUI's UISlicedSprite: a sprite drawn nine-sliced (nothing is drawn).
public class UISlicedSprite : UISprite
{
}
