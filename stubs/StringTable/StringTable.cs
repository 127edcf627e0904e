// Stand-in for the string table in which the program's build hides its designer strings.
// It decodes nothing: Lookup gives back the number's own text, and a resource that is looked
// up under such a key is stored under that text.
public static class StringTable
{
    public static string Lookup(int id)
    {
        return id.ToString();
    }
}
