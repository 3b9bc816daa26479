/*
 * One value for each book the book data can name; two are listed.
 */
namespace TelsaTia.NorlaRio.Book.Data
{
    public enum BookID
    {
        OLAF_BDAY_CYO,
        MICKEY_RHYME_TIME
    }
}
