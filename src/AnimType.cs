/*
 * How the post-render overlay animates: flip-book steps, continuous scrolling, or not at all.
 */
public enum AnimType
{
    none,
    step,
    countinous
}
