// Mail kind of a guild mail (MAIL_TYPE_INDEX value).
public enum MailType
{
	GuildMail = (int)MAIL_TYPE_INDEX.Mail_Type_GuildRewardItem,
}
