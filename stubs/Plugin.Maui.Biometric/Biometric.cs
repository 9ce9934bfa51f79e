// Stand-in for Plugin.Maui.Biometric, the phone's fingerprint sensor: it reports the sensor's state and
// shows the app's request on its prompt; whether the finger on the sensor matches is set by the host.
namespace Plugin.Maui.Biometric;

public enum AuthenticatorStrength { Strong }

public enum BiometricHwStatus { Success, NoHardware }

public enum BiometricResponseStatus { Success, Failure }

public class AuthenticationRequest
{
    public string Title { get; set; } = "";
    public string Subtitle { get; set; } = "";
    public string Description { get; set; } = "";
    public bool AllowPasswordAuth { get; set; }
}

public class AuthenticationResponse
{
    public BiometricResponseStatus Status { get; set; }
}

public interface IBiometric
{
    Task<BiometricHwStatus> GetAuthenticationStatusAsync(AuthenticatorStrength authStrength);
    Task<AuthenticationResponse> AuthenticateAsync(AuthenticationRequest request, CancellationToken token);
}

public class BiometricAuthenticationService : IBiometric
{
    public static BiometricAuthenticationService Default { get; } = new();

    /// <summary>Host side: the sensor's state, and whether the finger on it is an enrolled one.</summary>
    public BiometricHwStatus Status { get; set; } = BiometricHwStatus.Success;
    public bool FingerMatches { get; set; }

    /// <summary>The request that the prompt last showed.</summary>
    public AuthenticationRequest? Prompt { get; private set; }

    public Task<BiometricHwStatus> GetAuthenticationStatusAsync(AuthenticatorStrength authStrength) => Task.FromResult(Status);

    public Task<AuthenticationResponse> AuthenticateAsync(AuthenticationRequest request, CancellationToken token)
    {
        Prompt = request;
        return Task.FromResult(new AuthenticationResponse
        {
            Status = FingerMatches ? BiometricResponseStatus.Success : BiometricResponseStatus.Failure
        });
    }
}
