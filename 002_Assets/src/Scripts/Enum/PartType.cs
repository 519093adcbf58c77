// The score points of the target part hit (the collider names of a multi target; 12 is a headshot).
public enum PartType
{
    HEAD = 12,
    BODY = 11,
    PERFECT = 10,
}
