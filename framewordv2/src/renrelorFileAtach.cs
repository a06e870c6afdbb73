/// <summary>
/// Holds one attached file's name, type, path and raw bytes.
/// </summary>
public class renrelorFileAtach
{
    public string fileName { get; set; }
    public string filetype { get; set; }
    public string pathfile { get; set; }
    public byte[] lsFile { get; set; }
}
