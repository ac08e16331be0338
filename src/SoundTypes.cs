/// <summary>
/// Named sounds; lightning strikes play BigLightning through the SoundController.
/// </summary>
public enum SoundTypes
{
    CrystallCollected,
    BigLightning
}
