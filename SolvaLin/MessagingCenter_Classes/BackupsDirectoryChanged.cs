/*
 * Empty class with no members; only its type carries meaning.
 */
namespace SolvaLin.MessagingCenter_Classes
{
    public class BackupsDirectoryChanged
    {
    }
}
