/// <summary>
/// How a piece searches its route. The room message carries normal / detective / cockroach, and
/// the receiving side reads the same number back as defaultForm / detectiveForm / jackForm.
/// </summary>
public enum RouteForm
{
    normal = 0,
    defaultForm = 0,     //普通走法

    detective = 1,
    detectiveForm = 1,   //警探走法，出口不可达

    cockroach = 2,
    jackForm = 2         //杰克本人的走法，可从出口逃脱
}
