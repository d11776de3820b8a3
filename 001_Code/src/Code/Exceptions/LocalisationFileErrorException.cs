/*
 * SendToException whose parameterless constructor supplies a fixed message about the localisation
 * file through the string overload.
 */
namespace SendTo.Code.Exceptions
{
    public class LocalisationFileErrorException : SendToException
    {
        public LocalisationFileErrorException() : this("Localisation file could not be loaded") { }
        public LocalisationFileErrorException(string message) : base(message) { }
    }
}
