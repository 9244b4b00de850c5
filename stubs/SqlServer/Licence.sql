-- Stand-in for the vendor's licence state, which can't be had here: MPOS_LisansKontrol always answers
-- Lisans = 0 (unlicensed). No key, setting or row changes that.
CREATE FUNCTION dbo.mpos_lisanskontrol() RETURNS TABLE ("Lisans" integer) LANGUAGE sql AS $$ SELECT 0 $$;
