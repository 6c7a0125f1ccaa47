/*
 * Enum naming the three file kinds for printing: Pdf, Image and Text.
 */
namespace CYBEVO.Plugins.Actions
{
    internal enum PrintFileKind { Pdf, Image, Text }
}
