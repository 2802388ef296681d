/****************************************
 * 	Файл генерирует шаблонный скрипт
 * 	1) Запустить генератор из terminal.py - команда fire project TargetName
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
public static class AppVersionAndroid {
    /// <summary>
    /// Generated build constants for Android; VersionName should stay equal to Major.Minor.Build.
    /// </summary>
    public const int VersionMajor = 1;
    public const int VersionMinor = 13;
    public const int VersionBuild = 129;
    public const string VersionName = "1.13.129";
    public const int PhotonVersion = 1;
    public const string DeploySchemeName = "DataScheme";
    public const string DeployPath = "static/deploy";

    public static string DeployVersion = "14.13";
    public static readonly string[] DeployVersions = new[] { "14.13" };

    public static string ToString() {
        return string.Format("VersionName: {0}; PhotonVersion: {1}; DeployVersion: {2}; DeployVersions: {3}; DeployPath: {4}; DeploySchemeName: {5}",
                            VersionName, PhotonVersion, DeployVersion, string.Join(", ", DeployVersions), DeployPath, DeploySchemeName);
    }
}
