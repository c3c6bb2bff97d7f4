// Kinds of notices from the server (type); numbered in order of first use.
public enum NoticePanelType
{
	MoreNotice = 1,
	MoreAnnouncement,
	NoticeOneTime,
	AnnouncementOneTime,
}
