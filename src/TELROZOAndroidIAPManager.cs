/*
 * Declares an empty singleton component based on SA_Singleton.
 */
using SA.Foundation.Patterns;


public class TELROZOAndroidIAPManager : SA_Singleton<TELROZOAndroidIAPManager> {

}
