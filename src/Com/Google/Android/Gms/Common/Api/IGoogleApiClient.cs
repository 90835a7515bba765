/*
 * Declares Google API result interfaces: a result exposing its Status, and a callback receiving
 * one.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus ();
    }

    public interface ResultCallback<R>
    where R : Result
    {
        void onResult (R arg_Result_1);
    }
}
