/****************************************
 * 	Файл генерирует шаблонный скрипт
 * 	1) Запустить генератор из python врапера из wc_scheme_loader
 * 	2) Генератор генерит библиотеки описывающие текущий коммит, с указанием версии основного проекта, схемы и т.д.
 * 	3) Полученный файл AppVersion.cs закинуть в корневую директорию проекта
 * 	4) Подключить файл в проект, или перетащить в папку Controllers, зависит от ситуации
 * 	5) Добавить AppVersion.cs в git
 * 	6) Сделать комит
 * 	7) Сбилдить
 * 
 *  Если компиляция идет 2-3 секунды, то скорее всего визуально.dll не была подключена
 *  
 * 	Буйлдить через автобилд для каждой платформы обязаны только после того как выгрузят прибыльную схему
 */
public static class AppVersion {
	/// <summary>
	/// Generated constants; regenerate this file rather than editing the values by hand.
	/// </summary>
	public const int VersionMajor = 1;
	public const int VersionMinor = 13;
	public const int VersionBuild = 129;
	public const string VersionName = "1.13.129";
	public const int PhotonVersion = 1;
	public const string DeploySchemeName = "DataScheme";
	public const string DeployPath = "static/deploy";

	/// <summary>
	/// Deploy values are taken from the Android class whatever the build platform, so iOS builds
	/// report Android deploy versions.
	/// </summary>
	public static string DeployVersion = AppVersionAndroid.DeployVersion;
	public static readonly string[] DeployVersions = AppVersionAndroid.DeployVersions;

    /// <summary>
    /// Static and named ToString, so it hides object.ToString; call it as AppVersion.ToString().
    /// </summary>
    public static string ToString() {
        return AppVersionAndroid.ToString();
    }
}
