/* Default rows of a new gateway database. */

INSERT INTO "AuditLogSettings" ("audit_log_settings_id", "storage_period", "export_before_cleanup", "audit_error_notification", "report_notification")
VALUES (1, 90, 0, 0, 0);

INSERT INTO "SystemInformation" ("operations_port", "web_port", "dordalix_connection_port")
VALUES (NULL, NULL, NULL);

/* The built-in administrator (login admin, password admin; hash in the format of 016 UserService.HashPassword). */
INSERT INTO "User" ("login", "password_hash", "role")
VALUES ('admin', 'AQAAAAIAAYagAAAAEGQwUjq7+pf4oX04RP0f35ej0+NKjm0FeuQ1Zeyd5+Z1tE/TwAaJqheLvm6XRPbyCQ==', 1);
