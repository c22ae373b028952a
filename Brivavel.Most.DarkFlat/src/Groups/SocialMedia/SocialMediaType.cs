/*
 * Two social media kinds; by declaration order, Forum is 0 and Telegram is 1.
 */
namespace Brivavel.Most.DarkFlat.Groups.SocialMedia
{
    public enum SocialMediaType
    {
        Forum,
        Telegram
    }
}
