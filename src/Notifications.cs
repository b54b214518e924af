/// <summary>
/// Holds the integer ids sent with facade notifications. Mediators list the ids they want in
/// ListNotificationInterests and switch on them in HandleNotification, so each value must stay
/// distinct.
/// </summary>
public sealed class Notifications {

	public const int SHOW_MAIN = 0;
	
	/// <summary>
	/// MainMenuMediator and PaymentMediator both handle this by removing themselves and loading the
	/// SelectLevel scene.
	/// </summary>
	public const int SHOW_SELECT_LEVEL = 1;
	
	public const int ENTER_GAME = 2;
	
	public const int SHOW_PAUSE_DLG = 5;

	public const int SHOW_COMPLETE_DLG = 6;
	
	public const int SHOW_EXIT_DLG = 7;
	
	public const int HIDE_MAIN = 8;
	
	public const int SHOW_FAILED = 9;
	
	public const int SHOW_SETTING = 10;
	
	public const int SHOW_HELP = 11;
	
	public const int SHOW_SHOP = 12;
	
	public const int GO_BANK = 13;
	
	public const int SHOW_GOLD_NO_ENOUGH = 14;
	
	public const int SHOW_MAGNET_NO_ENOUGH = 15;
	
	public const int SHOW_SHIELD_NO_ENOUGH = 16;
	
	public const int SHOW_REVIVE = 17;
	
	public const int SHOW_REVIEW = 18;
	
	public const int SHOW_SLOT = 19;
	
	public const int UPDATE_SHOP_PROP_NUM = 20;
	
	public const int SHOW_COMPLETE_BTNS = 21;
	
	public const int BUY_GOLD_SUCCESS = 22;
	
	/// <summary>
	/// The body is an int item index, which the mediators unbox and pass to their dialog's
	/// receivePayment.
	/// </summary>
	public const int RECEIVE_PAYMENT_SUCCESS = 23;
	
	public const int RECEIVE_PAYMENT_FAIL = 24;
	
	public const int SHOP_BACK = 25;
	
	public const int HIDE_MAGNET_NO_ENOUGH = 26;
	
	public const int HIDE_SHIELD_NO_ENOUGH = 27;
	
	public const int SHOW_ALL_HELP = 28;
	
	public const int SHOW_GIFT_DLG = 29;
	
	public const int ALERT_BTN_CLICK = 30;
	
	public const int MAIN_STOP_SCENE_RUN = 31;
	
	public const int SHOW_PAYMENT_DLG = 32;
	
	public const int SHOW_SECRET_CAR_DLG = 33;
	
	public const int SHOW_TASK_DLG = 34;
	
	public const int UPDATE_NUMS = 35;
	
	public const int SHOW_NEW_PLAYER_GIFT = 36;
	
	public const int SHOW_CHEAT_DLG = 37;
	
	public const int SHOW_LOGIN_REWARD = 38;
}
