// Stand-in for the EasyCodeScanner plug-in. There is no camera: launchScanner opens the scanner,
// and the player's `scan TEXT` command delivers the text to OnScannerMessage.
using System;

public static class EasyCodeScanner
{
    public static event Action<string> OnScannerMessage;
    public static event Action<string> OnDecoderMessage;

    public static bool IsOpen { get; private set; }

    public static void launchScanner(bool showUI, string defaultText, int symbols, bool forceLandscape)
    {
        IsOpen = true;
    }

    /// <summary>The scanner read a code: it closes and reports the text.</summary>
    public static void Deliver(string text)
    {
        IsOpen = false;
        if (OnScannerMessage != null) OnScannerMessage(text);
    }

    public static void Reset()
    {
        IsOpen = false;
        OnScannerMessage = null;
        OnDecoderMessage = null;
    }
}
