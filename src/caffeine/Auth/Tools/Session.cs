/*
 * Keeps the signed-in session as a JWT pair stored in Jwt.json under FileLocation, and decodes the
 * access token's payload into claims. Login, refresh, organization change and token redemption all
 * end in SaveJwt, which rewrites the file and reloads both cached values; logout and account
 * deletion end in DeleteJwt. The token and claims getters load from disk when their cache is empty
 * and the file exists, and each uses its own lock. Claims are decoded from the token, so loading
 * claims first loads the token. Every server call goes through Adapter.ProcessRequestAsync.
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core;
using Caffeine.Services;
using Caffeine.Services.Auth.Requests;
using Caffeine.Services.Content.Requests;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Caffeine.Auth.Tools
{
    public static class Session
    {
        /// <summary>
        /// Cached token pair; null means it has not been loaded or there is no session.
        /// </summary>
        private static JwtToken _jwtToken;
        public static JwtToken JwtToken
        {
            get
            {
                lock (TokenLock)
                {
                    // Loads from disk only when nothing is cached and the file exists.
                    // LoadJwtToken takes TokenLock again, which works because C# locks are
                    // re-entrant on the thread that holds them.
                    if (_jwtToken == null && Exists)
                    {
                        LoadJwtToken();
                    }
                    return _jwtToken;
                }
            }

            private set
            {
                lock (TokenLock)
                {
                    _jwtToken = value;
                }
            }
        }

        private static JwtClaims _jwtClaims;
        public static JwtClaims JwtClaims
        {
            get
            {
                lock (ClaimsLock)
                {
                    // LoadJwtClaims reads JwtToken, so reading claims can also load the token;
                    // TokenLock is taken while ClaimsLock is held.
                    if (_jwtClaims == null && Exists)
                    {
                        LoadJwtClaims();
                    }
                    return _jwtClaims;
                }
            }

            private set
            {
                lock (ClaimsLock)
                {
                    _jwtClaims = value;
                }
            }
        }

        private static string _fileLocation;
        public static string FileLocation
        {
            // Falls back to Unity's persistentDataPath the first time it is read, unless a
            // location was set earlier.
            get => _fileLocation ?? (_fileLocation = Application.persistentDataPath);
            set => _fileLocation = value;
        }

        public static string FilePath => Path.Combine(FileLocation, "Jwt.json");
        /// <summary>
        /// True when a token is cached or can be loaded and the ViewerTesting flag is off; loading
        /// claims and logging out both depend on it.
        /// </summary>
        public static bool Active => JwtToken != null && !ViewerTesting.IsViewerTesting;
        private static bool Exists => File.Exists(FilePath);
        /// <summary>
        /// Counts as expired when there are no claims. With a stored RefreshTokenExp of 1700 and a
        /// current time of 1701, it is expired.
        /// </summary>
        private static bool RefreshTokenExpired => JwtClaims == null || JwtClaims.RefreshTokenExp < DateTimeOffset.Now.ToUnixTimeSeconds();

        /// <summary>
        /// Returns false when there is no file or the refresh token has expired. Returns true while
        /// the access token is outside its 60-second margin, and otherwise returns the result of
        /// RefreshAsync.
        /// </summary>
        public static async Task<bool> IsValidAsync()
        {
            // Prevent overlapping validation/refresh calls
            await refreshSemaphore.WaitAsync();
            try
            {
                if (!Exists)
                {
                    return false;
                }
                if (RefreshTokenExpired)
                {
                    return false;
                }
                if (!Expired())
                {
                    return true;
                }
                if (Expired())
                {
                    return await RefreshAsync();
                }
            }
            catch { }
            finally
            {
                refreshSemaphore.Release();
            }

            // Reached only when an exception was swallowed above; the answer is then whether a
            // token exists and the session is active.
            return Active;
        }

        /// <summary>
        /// Sends the stored refresh token. Returns false only for a missing file, an expired
        /// refresh token, or a 401 or 404 reply; any other reply returns true, and only a success
        /// status replaces the stored JWT. This method does not wait on the semaphore itself.
        /// </summary>
        public static async Task<bool> RefreshAsync()
        {
            if (!Exists)
            {
                return false;
            }

            if (RefreshTokenExpired)
            {
                return false;
            }

            var request = new TokenRefreshRequest
            {
                RefreshToken = JwtToken.RefreshToken,
            };

            var response = await Adapter.ProcessRequestAsync<None, JwtToken>(request);

            var statusCode = response.Result.StatusCode;
            if (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.NotFound)
            {
                return false;
            }

            if (response.Success)
            {
                SaveJwt(response.Value);
            }

            return true;
        }

        private static bool Expired()
        {
            // Treats the access token as expired 60 seconds early: with Exp 1000 and now 950, 940
            // < 950 gives true. When the claims are null, the comparison with a null value gives
            // false.
            var exp = JwtClaims?.Exp - 60;
            var now = DateTimeOffset.Now.ToUnixTimeSeconds();
            return exp < now;
        }

        /// <summary>
        /// Stores the returned token pair on success; a failed reply leaves any existing session as
        /// it was.
        /// </summary>
        public static async Task<bool> LoginWithEmailAsync(string email, string password)
        {
            var request = new LoginWithEmailRequest
            {
                Email = email,
                Password = password
            };

            var response = await Adapter.ProcessRequestAsync<object, JwtToken>(request);
            if (response.Success)
            {
                SaveJwt(response.Value);
                return true;
            }

            return false;
        }

        public static async Task<bool> LoginWithPassiveTokenAsync(PassiveToken passiveToken)
        {
            var request = new LoginWithPassiveTokenRequest
            {
                PassiveToken = passiveToken
            };

            var response = await Adapter.ProcessRequestAsync<None, JwtToken>(request);
            if (response.Success)
            {
                SaveJwt(response.Value);
                return true;
            }

            return false;
        }

        public static async Task<bool> LoginWithPinAsync(string pin)
        {
            var request = new LoginWithPinRequest
            {
                Pin = pin
            };

            var response = await Adapter.ProcessRequestAsync<object, JwtToken>(request);
            if (response.Success)
            {
                SaveJwt(response.Value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when there is no session to end. When the refresh token has expired, only
        /// the local file is removed. Otherwise the server is asked to log out, the local JWT is
        /// deleted whatever the reply, and the result reports the server's success.
        /// </summary>
        public static async Task<bool> LogoutAsync()
        {
            if (!Active)
            {
                return true;
            }

            if (RefreshTokenExpired)
            {
                DeleteJwt();
                return true;
            }

            var request = new LogoutRequest 
            {
                RefreshToken = JwtToken.RefreshToken
            };

            var response = await Adapter.ProcessRequestAsync<None, None>(request);

            DeleteJwt();
            return response.Success;
        }

        /// <summary>
        /// Sends the current refresh token, so a session must already exist. The result is the
        /// response value, which is null when the adapter caught an exception.
        /// </summary>
        public static async Task<List<Organization>> ListOrganizationsAsync(OrganizationListRequest.Scopes scope)
        {
            var request = new OrganizationListRequest
            {
                RefreshToken = JwtToken.RefreshToken,
                Scope = scope
            };

            var response = await Adapter.ProcessRequestAsync<None, List<Organization>>(request);
            return response.Value;
        }

        /// <summary>
        /// A successful change returns a new token pair, and storing it reloads claims such as
        /// OrganizationId.
        /// </summary>
        public static async Task<bool> ChangeOrganizationAsync(Organization organization)
        {
            var request = new OrganizationChangeRequest
            {
                Organization = organization,
                RefreshToken = JwtToken.RefreshToken
            };

            var response = await Adapter.ProcessRequestAsync<Organization, JwtToken>(request);
            if (response.Success)
            {
                SaveJwt(response.Value);
                return true;
            }

            return false;
        }

        public static async Task<PassiveToken> InitProviderAsync()
        {
            var request = new ProviderInitRequest();
            var response = await Adapter.ProcessRequestAsync<None, PassiveToken>(request);
            return response.Value;
        }

        public static async Task<List<Provider>> ListProvidersAsync(string domain = null)
        {
            var request = new ProviderListRequest
            {
                Domain = domain
            };
            var response = await Adapter.ProcessRequestAsync<None, List<Provider>>(request);
            return response.Value;
        }

        public static async Task<bool> CreateAccountAsync(string email, string firstName, string lastName, string password, string organization = null)
        {
            var request = new AccountCreateRequest
            {
                Email = email,
                FirstName = firstName,
                LastName = lastName,
                Organization = organization,
                Password = password
            };

            var response = await Adapter.ProcessRequestAsync<object, None>(request);
            return response.Success;
        }

        public static async Task<bool> ValidateAccountAsync(string email, string pin)
        {
            var request = new AccountValidateRequest
            {
                Email = email,
                Pin = pin,
            };

            var response = await Adapter.ProcessRequestAsync<None, None>(request);
            return response.Success;
        }

        /// <summary>
        /// The local JWT is removed only when the server confirms the deletion.
        /// </summary>
        public static async Task<bool> DeleteAccountAsync()
        {
            var request = new AccountDeleteRequest();
            var response = await Adapter.ProcessRequestAsync<None, None>(request);

            if (response.Success)
            {
                DeleteJwt();
                return true;
            }

            return false;
        }

        public static async Task<bool> AccountExistsAsync(string email = null)
        {
            var request = new AccountExistsRequest { Email = email };
            var response = await Adapter.ProcessRequestAsync<None, None>(request);
            return response.Success;
        }

        public static async Task<bool> ForgotPasswordAsync(string email)
        {
            var resetRequest = new PasswordResetRequest
            {
                Email = email
            };

            var response = await Adapter.ProcessRequestAsync<None, None>(resetRequest);
            return response.Success;
        }

        /// <summary>
        /// Identifies the requesting device to the server by Unity's device name.
        /// </summary>
        public static async Task<DeviceCode> CreateCode()
        {
            var codeRequest = new CodeCreateRequest
            {
                Device = new CodeDevice
                {
                    ClientInfo = UnityEngine.Device.SystemInfo.deviceName
                }
            };

            var response = await Adapter.ProcessRequestAsync<CodeDevice, DeviceCode>(codeRequest);
            return response.Value;
        }

        public static async Task<PassiveToken> ConfirmCode(string code)
        {
            var tokenRequest = new CodeConfirmRequest
            {
                Code = code
            };

            var response = await Adapter.ProcessRequestAsync<None, PassiveToken>(tokenRequest);
            return response.Value;
        }

        public static async Task<CodeDevice> GetCodeDevice(string code)
        {
            var tokenRequest = new CodeDeviceRequest
            {
                Code = code
            };

            var response = await Adapter.ProcessRequestAsync<None, CodeDevice>(tokenRequest);
            return response.Value;
        }

        public static async Task<bool> AuthenticateCode(string code)
        {
            var tokenRequest = new CodeAuthenticateRequest
            {
                Code = code
            };

            var response = await Adapter.ProcessRequestAsync<None, None>(tokenRequest);
            return response.Success;
        }

        /// <summary>
        /// Also rejects a successful reply that carries no token, so SaveJwt is never given null
        /// here.
        /// </summary>
        public static async Task<bool> RedeemToken(PassiveToken token)
        {
            var tokenRequest = new TokenRedeemRequest
            {
                Token = token.Token
            };

            var response = await Adapter.ProcessRequestAsync<None, JwtToken>(tokenRequest);
            if (!response.Success || response.Value == null)
                return false;

            SaveJwt(response.Value);

            return true;
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, so the file holds only the new pair as
        /// UTF-8 JSON. Load then refreshes both caches from the file, which is how the claims
        /// follow the new access token.
        /// </summary>
        public static void SaveJwt(JwtToken jwtToken)
        {
            using (var fileStream = File.Open(FilePath, FileMode.Create))
            {
                var jwtString = JsonConvert.SerializeObject(jwtToken);
                var encoding = new UTF8Encoding();
                var encoded = encoding.GetBytes(jwtString);
                fileStream.Write(encoded, 0, encoded.Length);
            }

            Load();
        }

        /// <summary>
        /// Only the directory of jwtPath is kept, because FilePath always appends Jwt.json. Given
        /// /data/out/token.json, this reads /data/out/Jwt.json.
        /// </summary>
        public static void InitForBuilderWithJWTPath(string jwtPath)
        {
            FileLocation = Path.GetDirectoryName(jwtPath);

            LoadJwtToken();
            LoadJwtClaims();
        }

        public static void Load()
        {
            LoadJwtToken();
            LoadJwtClaims();
        }

        /// <summary>
        /// Clears both caches after trying the delete. If the delete fails, the file remains and
        /// the next getter access loads the old session again.
        /// </summary>
        public static void DeleteJwt()
        {
            try
            {
                if (Exists)
                {
                    File.Delete(FilePath);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Unable to delete JWT: " + ex.Message);
            }
            
            _jwtToken = null;
            _jwtClaims = null;
        }

        /// <summary>
        /// Sets the token to null when there is no file. On a read or parse error, the exception is
        /// printed and the previously cached token is kept.
        /// </summary>
        public static void LoadJwtToken()
        {
            lock (TokenLock)
            {
                if (!Exists)
                {
                    JwtToken = null;
                    return;
                }

                try
                {
                    var encoding = new UTF8Encoding();
                    using (var fileStream = File.Open(FilePath, FileMode.OpenOrCreate))
                    {
                        var bytes = new Byte[fileStream.Length];
                        fileStream.Read(bytes, 0, bytes.Length);
                        var jwtString = encoding.GetString(bytes);
                        JwtToken = JsonConvert.DeserializeObject<JwtToken>(jwtString);
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception);
                }
            }
        }

        private static void LoadJwtClaims()
        {
            lock (ClaimsLock)
            {
                // Active reads JwtToken, which takes TokenLock while ClaimsLock is held here.
                if (!Active)
                {
                    JwtClaims = null;
                    return;
                }

                // Takes the middle segment of the JWT and pads it to a multiple of 4, so a
                // 22-character payload gets "==". Base64url characters '-' and '_' are mapped to
                // '+' and '/' first.
                var base64Payload = JwtToken.AccessToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
                int mod4 = base64Payload.Length % 4;
                if (mod4 > 0)
                {
                    base64Payload += new string('=', 4 - mod4);
                }

                // Base64 decoding sits outside the try, so a malformed payload throws to the
                // caller; only JSON errors are caught and logged here.
                var base64Bytes = Convert.FromBase64String(base64Payload);
                var json = Encoding.UTF8.GetString(base64Bytes);
                try
                {
                    JwtClaims = JsonConvert.DeserializeObject<JwtClaims>(json);
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to Load JWTClaims: " + e.Message);
                }
            }
        }

        /// <summary>
        /// The two caches are guarded separately. The claims path takes ClaimsLock and then
        /// TokenLock, so code holding TokenLock must not wait for ClaimsLock.
        /// </summary>
        private static readonly object TokenLock = new object();
        private static readonly object ClaimsLock = new object();
        /// <summary>
        /// Lets one caller at a time into IsValidAsync.
        /// </summary>
        private static readonly SemaphoreSlim refreshSemaphore = new SemaphoreSlim(1, 1);
    }
}
