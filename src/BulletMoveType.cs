public enum BulletMoveType
{
    Straight,
    Rocket
}
