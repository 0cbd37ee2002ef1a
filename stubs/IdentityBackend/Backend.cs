// Part of the stand-in for the identity backend: users, roles and permissions kept in memory, and
// what each endpoint does with them. E-mails are not sent: their links are written to the console.
using System.Security.Claims;
using System.Security.Cryptography;
using BaseSystem;
using BaseSystem.Core;

namespace IdentityBackend
{
    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public byte[] Salt { get; set; } = [];
        public byte[] PasswordHash { get; set; } = [];
        public bool EmailConfirmed { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public List<int> Roles { get; set; } = new();
    }

    public class Backend
    {
        private const int AdminRoleId = 1;
        private readonly Tokens _tokens;
        private readonly string _appUrl;
        private readonly List<Identity_Id_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive> _permissions = new();
        private readonly List<Identity_Id_Name_Description_Permissions> _roles = new();
        private readonly List<User> _users = new();
        // Refresh tokens issued and not dropped, with the user each belongs to.
        private readonly Dictionary<string, int> _refreshTokens = new();

        public Backend(Tokens tokens, string appUrl)
        {
            _tokens = tokens;
            _appUrl = appUrl.TrimEnd('/');
            _roles.Add(new Identity_Id_Name_Description_Permissions { Id = AdminRoleId, Name = "Admin", Description = "Minden jogosultság" });
        }

        /// <summary>
        /// Adds the permission of one endpoint; a non-public one goes to the seeded role too.
        /// </summary>
        public void AddPermission(string service, string method, EndpointInfoAttribute info)
        {
            _permissions.Add(new()
            {
                Id = _permissions.Count + 1,
                Description = info.Description,
                Service = service,
                Method = method,
                HttpMethod = info.HttpMethod,
                Path = info.Path,
                IsPublic = info.IsPublic,
                IsDefault = info.IsDefault,
                IsActive = info.IsActive,
            });
            if (!info.IsPublic)
                _roles[0].Permissions.Add(_permissions.Count);
        }

        public User? FindUser(ClaimsPrincipal principal)
        {
            lock (this)
            {
                return _users.FirstOrDefault(u => u.Id.ToString() == principal.FindFirst("sub")?.Value);
            }
        }

        public (int, Response) Handle(string method, object? body, User? caller)
        {
            switch (method)
            {
                case nameof(IAuthController.Identity_Auth_Register):
                    {
                        var request = (Identity_Name_Email_Password_ConfirmPassword)body!;
                        if (_users.Any(u => u.Email.Equals(request.Email, StringComparison.OrdinalIgnoreCase)))
                            return Fail(400, "Ezzel az email címmel már regisztráltak.");
                        var user = new User
                        {
                            Id = _users.Count == 0 ? 1 : _users.Max(u => u.Id) + 1,
                            Name = request.Name,
                            Email = request.Email,
                            CreatedAt = DateTimeOffset.Now,
                            // The first user gets the seeded role, so a fresh start has an administrator.
                            Roles = _users.Count == 0 ? new List<int> { AdminRoleId } : new List<int>(),
                        };
                        SetPassword(user, request.Password);
                        _users.Add(user);
                        SendMail(user, "auth/confirm-email", Tokens.ConfirmEmail);
                        return Ok("Sikeres regisztráció. A megerősítő emailt elküldtük.", new Identity_Id_Name_Email { Id = user.Id, Name = user.Name, Email = user.Email });
                    }
                case nameof(IAuthController.Identity_Auth_ConfirmEmail):
                    {
                        User? user = UserOfToken(((Identity_Token)body!).Token, Tokens.ConfirmEmail);
                        if (user == null)
                            return Fail(400, "Érvénytelen vagy lejárt token.");
                        user.EmailConfirmed = true;
                        return Ok("Az email cím megerősítve.");
                    }
                case nameof(IAuthController.Identity_Auth_ResendConfirmEmail):
                    {
                        User? user = UserByEmail(((Identity_Email)body!).Email);
                        if (user == null)
                            return Fail(400, "Nincs ilyen email címmel regisztrált felhasználó.");
                        if (user.EmailConfirmed)
                            return Fail(400, "Az email cím már meg van erősítve.");
                        SendMail(user, "auth/confirm-email", Tokens.ConfirmEmail);
                        return Ok("A megerősítő emailt elküldtük.");
                    }
                case nameof(IAuthController.Identity_Auth_Login):
                    {
                        var request = (Identity_Email_Password)body!;
                        User? user = UserByEmail(request.Email);
                        if (user == null || !PasswordMatches(user, request.Password))
                            return Fail(401, "Hibás email cím vagy jelszó.");
                        if (!user.EmailConfirmed)
                            return Fail(401, "Kérjük, erősítse meg email címét a bejelentkezéshez.");
                        return Ok("Sikeres bejelentkezés.", CreatePair(user));
                    }
                case nameof(IAuthController.Identity_Auth_RefreshToken):
                    {
                        string token = ((Identity_Token)body!).Token;
                        User? user = UserOfToken(token, Tokens.Refresh);
                        if (user == null || !_refreshTokens.ContainsKey(token))
                            return Fail(401, "Érvénytelen vagy lejárt frissítő token.");
                        return Ok("A munkamenet frissítve.", CreatePair(user));
                    }
                case nameof(IAuthController.Identity_Auth_Logout):
                    {
                        // The client may send its access token even after it has expired.
                        string token = ((Identity_Token)body!).Token;
                        ClaimsPrincipal? principal = _tokens.Validate(token, Tokens.Access, validateLifetime: false) ?? _tokens.Validate(token, Tokens.Refresh, validateLifetime: false);
                        User? user = principal == null ? null : FindUser(principal);
                        if (user == null)
                            return Fail(400, "Érvénytelen token.");
                        DropRefreshTokens(user);
                        return Ok("Sikeres kijelentkezés.");
                    }
                case nameof(IAuthController.Identity_Auth_RequestResetPassword):
                    {
                        User? user = UserByEmail(((Identity_Email)body!).Email);
                        if (user == null)
                            return Fail(400, "Nincs ilyen email címmel regisztrált felhasználó.");
                        if (!user.EmailConfirmed)
                            return Fail(400, "Kérjük, erősítse meg email címét");
                        SendMail(user, "auth/request-reset-password", Tokens.ResetPassword);
                        return Ok("A jelszó visszaállító emailt elküldtük.");
                    }
                case nameof(IAuthController.Identity_Auth_ResetPassword):
                    {
                        var request = (Identity_Token_Password_ConfirmPassword)body!;
                        User? user = UserOfToken(request.Token, Tokens.ResetPassword);
                        if (user == null)
                            return Fail(400, "Érvénytelen vagy lejárt token.");
                        SetPassword(user, request.Password);
                        return Ok("A jelszó megváltozott.");
                    }
                case nameof(IAuthController.Identity_Auth_GetPublicKey):
                    return Ok("A nyilvános kulcs.", _tokens.PublicKeyPem);

                case nameof(IPermissionController.Identity_Permission_GetAll):
                    return Ok("Az engedélyek lekérdezve.", _permissions);

                case nameof(IRoleController.Identity_Role_GetAll):
                    return Ok("A szerepkörök lekérdezve.", _roles);
                case nameof(IRoleController.Identity_Role_Create):
                    {
                        var request = (Identity_Name_Description)body!;
                        var role = new Identity_Id_Name_Description_Permissions { Id = _roles.Max(r => r.Id) + 1, Name = request.Name, Description = request.Description };
                        _roles.Add(role);
                        return Ok("A szerepkör létrehozva.", role);
                    }
                case nameof(IRoleController.Identity_Role_Update):
                    {
                        var request = (Identity_Id_Name_Description)body!;
                        Identity_Id_Name_Description_Permissions? role = _roles.FirstOrDefault(r => r.Id == request.Id);
                        if (role == null)
                            return Fail(400, "A szerepkör nem található.");
                        role.Name = request.Name;
                        role.Description = request.Description;
                        return Ok("A szerepkör módosítva.", role);
                    }
                case nameof(IRoleController.Identity_Role_Delete):
                    {
                        int id = ((Identity_Id)body!).Id;
                        if (_roles.RemoveAll(r => r.Id == id) == 0)
                            return Fail(400, "A szerepkör nem található.");
                        _users.ForEach(u => u.Roles.Remove(id));
                        return Ok("A szerepkör törölve.");
                    }
                case nameof(IRoleController.Identity_Role_AddPermission):
                case nameof(IRoleController.Identity_Role_RemovePermission):
                    {
                        var request = (Identity_RoleId_PermissionId)body!;
                        Identity_Id_Name_Description_Permissions? role = _roles.FirstOrDefault(r => r.Id == request.RoleId);
                        if (role == null || _permissions.All(p => p.Id != request.PermissionId))
                            return Fail(400, "A szerepkör vagy az engedély nem található.");
                        role.Permissions.Remove(request.PermissionId);
                        if (method == nameof(IRoleController.Identity_Role_AddPermission))
                        {
                            role.Permissions.Add(request.PermissionId);
                            return Ok("Az engedély hozzárendelve.");
                        }
                        return Ok("Az engedély eltávolítva.");
                    }

                case nameof(IUserController.Identity_User_GetAll):
                    return Ok("A felhasználók lekérdezve.", _users.Select(u => new Identity_Id_Name_Email_CreatedAt_Roles
                    {
                        Id = u.Id,
                        Name = u.Name,
                        Email = u.Email,
                        CreatedAt = u.CreatedAt,
                        Roles = u.Roles.ToList(),
                    }).ToList());
                case nameof(IUserController.Identity_User_AddRole):
                case nameof(IUserController.Identity_User_RemoveRole):
                    {
                        var request = (Identity_UserId_RoleId)body!;
                        User? user = _users.FirstOrDefault(u => u.Id == request.UserId);
                        if (user == null || _roles.All(r => r.Id != request.RoleId))
                            return Fail(400, "A felhasználó vagy a szerepkör nem található.");
                        user.Roles.Remove(request.RoleId);
                        if (method == nameof(IUserController.Identity_User_AddRole))
                        {
                            user.Roles.Add(request.RoleId);
                            return Ok("A szerepkör hozzárendelve.");
                        }
                        return Ok("A szerepkör eltávolítva.");
                    }
                case nameof(IUserController.Identity_User_GetMy):
                    return Ok("A profil lekérdezve.", Profile(caller!));
                case nameof(IUserController.Identity_User_UpdateMy):
                    caller!.Name = ((Identity_Name)body!).Name;
                    return Ok("A profil módosítva.", Profile(caller));
                case nameof(IUserController.Identity_User_DeleteMy):
                    if (!PasswordMatches(caller!, ((Identity_Password)body!).Password))
                        return Fail(400, "Hibás jelszó.");
                    _users.Remove(caller!);
                    DropRefreshTokens(caller!);
                    return Ok("A profil törölve.");
                case nameof(IUserController.Identity_User_ChangeMyPassword):
                    {
                        var request = (Identity_OldPassword_NewPassword)body!;
                        if (!PasswordMatches(caller!, request.OldPassword))
                            return Fail(400, "Hibás jelenlegi jelszó.");
                        SetPassword(caller!, request.NewPassword);
                        DropRefreshTokens(caller!);
                        return Ok("A jelszó megváltozott. Kérjük, jelentkezzen be újra.");
                    }
                default:
                    return Fail(404, "Ismeretlen végpont.");
            }
        }

        private static (int, Response) Ok(string message) => (200, new Response { Success = true, Message = message });

        private static (int, Response) Ok<T>(string message, T data) => (200, new Response<T> { Success = true, Message = message, Data = data });

        private static (int, Response) Fail(int status, string message) => (status, new Response { Message = message });

        private static Identity_Id_Name_Email_CreatedAt Profile(User user) =>
            new Identity_Id_Name_Email_CreatedAt { Id = user.Id, Name = user.Name, Email = user.Email, CreatedAt = user.CreatedAt };

        private User? UserByEmail(string email) => _users.FirstOrDefault(u => u.Email.Equals(email, StringComparison.OrdinalIgnoreCase));

        private User? UserOfToken(string token, string purpose)
        {
            ClaimsPrincipal? principal = _tokens.Validate(token, purpose);
            return principal == null ? null : FindUser(principal);
        }

        /// <summary>
        /// Every user holds the default permissions besides those of their roles.
        /// </summary>
        private Identity_AccessToken_RefreshToken CreatePair(User user)
        {
            IEnumerable<Claim> scopes = _permissions
                .Where(p => !p.IsPublic && (p.IsDefault || _roles.Any(r => user.Roles.Contains(r.Id) && r.Permissions.Contains(p.Id))))
                .Select(p => new Claim("scope", HashHelper.GetHash(p.Method).ToString()));
            var claims = new List<Claim> { new Claim("name", user.Name), new Claim("email", user.Email) };
            claims.AddRange(scopes);
            string refreshToken = _tokens.Create(Tokens.Refresh, user.Id, _tokens.RefreshLifetime);
            _refreshTokens[refreshToken] = user.Id;
            return new Identity_AccessToken_RefreshToken
            {
                AccessToken = _tokens.Create(Tokens.Access, user.Id, _tokens.AccessLifetime, claims),
                RefreshToken = refreshToken,
            };
        }

        private void DropRefreshTokens(User user)
        {
            foreach (string token in _refreshTokens.Where(t => t.Value == user.Id).Select(t => t.Key).ToList())
                _refreshTokens.Remove(token);
        }

        private void SendMail(User user, string route, string purpose)
        {
            string token = _tokens.Create(purpose, user.Id, TimeSpan.FromDays(1));
            Console.WriteLine($"{_appUrl}/{route}?token={token}");
        }

        private static void SetPassword(User user, string password)
        {
            user.Salt = RandomNumberGenerator.GetBytes(16);
            user.PasswordHash = Hash(password, user.Salt);
        }

        private static bool PasswordMatches(User user, string password) =>
            CryptographicOperations.FixedTimeEquals(Hash(password, user.Salt), user.PasswordHash);

        private static byte[] Hash(string password, byte[] salt) =>
            Rfc2898DeriveBytes.Pbkdf2(password, salt, 100_000, HashAlgorithmName.SHA256, 32);
    }
}
