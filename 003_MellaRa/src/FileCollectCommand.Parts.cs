using System.Collections.Generic;

internal partial class FileCollectCommand
{
    private readonly List<string> collectedFiles = new List<string>();
}
