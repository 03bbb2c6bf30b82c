/// <summary>
/// One gun of the gallery (Resources/gunList.json). gunName and description are keys of
/// Config.weaponDoc; totalBullet 0 or less means unlimited bullets.
/// </summary>
public class Gun
{
    public int id;
    public string gunName;
    public string description;
    public int totalBullet;
    public int power;
    public int range;
    public int price;
    public string gunImgPath;
}
