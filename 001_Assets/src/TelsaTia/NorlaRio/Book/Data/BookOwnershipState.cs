/*
 * Whether the user owns a book: not owned, or owned.
 */
namespace TelsaTia.NorlaRio.Book.Data
{
    public enum BookOwnershipState
    {
        NotOwned,
        Owned
    }
}
