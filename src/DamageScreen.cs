//Flashes the red overlay when the player's plane is hit, as HitMark does.
public class DamageScreen : HitMark {
}
