/// <summary>
/// The bonus a destroyed block can drop into the bonus bar; BonusDropDown.Choose draws one of the
/// four values 0 to 3.
/// </summary>
public enum DropDownObjectType
{
    FREEZE,
    HITINCREASE,
    TRAJECTORY,
    GUNUPGRADE
}
