using UnityEngine.SocialPlatforms;

public class IEnum
{
    public enum Game_Mode { Easy, Medium, Hard, All, NA }
}
