public enum RoomType
{
    None,
    Floor,
    Lift,
    PlaceForLift,
    FloorAndPlaceForLift,
    LiftNotStop
}
