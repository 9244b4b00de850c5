-- The database behind RalraVex.Data.Model, for PostgreSQL: the tables that the code and the procedures
-- read and write, and one function for each procedure that the code calls, named as the code names it.
-- Objects are unquoted, so their names are case-insensitive as on SQL Server.
CREATE SCHEMA IF NOT EXISTS dbo;
SET search_path = dbo, public;

CREATE TABLE departman (kodu text PRIMARY KEY, adi text);
CREATE TABLE masa (id serial PRIMARY KEY, depkodu text REFERENCES departman, masano text, masagrup text,
    sezlong boolean NOT NULL DEFAULT false);
CREATE TABLE parametreler (uygulamamodu integer NOT NULL, usesezlong text, usecart text, useadd text, usecallgarson text);
CREATE TABLE odemeturu (odemeturu text PRIMARY KEY, odemeadi text, dept text);
CREATE TABLE garsongrup (ggrupid serial PRIMARY KEY, grupadi text, maxusercount integer);
CREATE TABLE garsonyetki (gyetkiid serial PRIMARY KEY, ggrupid integer REFERENCES garsongrup, islemadi text, yetkivar integer);
CREATE TABLE garson (id serial PRIMARY KEY, gkodu text, gadi text, gsifre text, depkodu text, gyetki text,
    ggrupid integer REFERENCES garsongrup, elpos boolean, pos boolean, signalid text, yazarkasasira integer,
    sonsifretarihi timestamp);
CREATE TABLE garsonmsg (id serial PRIMARY KEY, garsonid integer, fiscounter integer, masano text, mesaj text, statu integer);
CREATE TABLE stokgrup (stokgrupid serial PRIMARY KEY, kodu text, adi text, turu text);
CREATE TABLE stok (stokid serial PRIMARY KEY, stokgrupid integer REFERENCES stokgrup, kodu text, adi text,
    sfiyat double precision, sfiyat1 double precision, birim text, sdepart text, stokresim text, kalori text,
    hazirlik text, ekbilgi text, pisirmesure double precision, pisirmesicaklik double precision,
    sunumsure double precision, sunumsicaklik double precision);
CREATE TABLE ufiyat (id serial PRIMARY KEY, stokid integer REFERENCES stok, depart text, fiyat double precision);
CREATE TABLE ozellik (ozellikid serial PRIMARY KEY, adi text, fiyati double precision, stokid integer REFERENCES stok, kodu text);
-- A bill (adisyon) is open while statu is 0 and closed at 1; its lines are adisyonsatir, its payments odeme.
CREATE TABLE adisyon (fiscounter serial PRIMARY KEY, fisno integer, depkodu text, masano text,
    tarih timestamp NOT NULL DEFAULT now(), asaati timestamp NOT NULL DEFAULT now(), garsonid integer,
    yazcount integer NOT NULL DEFAULT 0, statu integer NOT NULL DEFAULT 0);
CREATE TABLE adisyonsatir (counter serial PRIMARY KEY, fiscounter integer REFERENCES adisyon, stokid integer,
    aciklama text, adet double precision, birimfiyat double precision, tutar double precision, dovizkodu text,
    yaz boolean, garsonkodu text, barkod text, h integer, sip boolean, indoran double precision, indid text,
    ggrup text, hhour boolean, zayii boolean, gonderildi boolean NOT NULL DEFAULT false, servis integer,
    saat timestamp DEFAULT now(), beklet integer, ilkfiscounter integer, indcode text, maliyet double precision,
    sezlong boolean NOT NULL DEFAULT false);
CREATE TABLE odeme (id serial PRIMARY KEY, fiscounter integer REFERENCES adisyon, odemeturu text,
    tutar double precision, kartno text, odano text, tarih timestamp NOT NULL DEFAULT now());
CREATE TABLE misafir (kno text, odano text, misafiradi text, vip text, gelis date, ayrilis date,
    bakiye double precision, "limit" double precision);

-- The open bill of a table in a department.
CREATE FUNCTION acik_adisyon(p_depkodu text, p_masano text) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT fiscounter FROM adisyon WHERE depkodu = p_depkodu AND masano = p_masano AND statu = 0
    ORDER BY fiscounter LIMIT 1 $$;

-- Sign-in: the waiter of that department with that password, with the group name and user limit.
CREATE FUNCTION mpos_garsongiris(depkod text, sifre text) RETURNS TABLE (maxusercount integer, grupadi text,
    gkodu text, gadi text, gsifre text, depkodu text, id integer, gyetki text, ggrupid integer, elpos boolean,
    pos boolean, signalid text, yazarkasasira integer, sonsifretarihi timestamp) LANGUAGE sql AS $$
    SELECT gg.maxusercount, gg.grupadi, g.gkodu, g.gadi, g.gsifre, g.depkodu, g.id, g.gyetki, g.ggrupid, g.elpos,
        g.pos, g.signalid, g.yazarkasasira, g.sonsifretarihi
    FROM garson g LEFT JOIN garsongrup gg ON gg.ggrupid = g.ggrupid
    WHERE g.depkodu = $1 AND g.gsifre = $2 ORDER BY g.id $$;

CREATE FUNCTION mpos_garsongrupyetki(garsongrupid integer) RETURNS TABLE (gyetkiid integer, ggrupid integer,
    islemadi text, yetkivar integer) LANGUAGE sql AS $$
    SELECT y.gyetkiid, y.ggrupid, y.islemadi, y.yetkivar FROM garsonyetki y WHERE y.ggrupid = $1 ORDER BY y.gyetkiid $$;

-- The department's tables, each with its open bill (if any) and that bill's line count.
CREATE FUNCTION mpos_masalistesi(depkod text) RETURNS TABLE (masano text, masagrup text, statu integer,
    fiscounter integer, toplam double precision, asaati timestamp, yazcount integer, sezlong boolean,
    satirsayi integer) LANGUAGE sql AS $$
    SELECT m.masano, m.masagrup, a.statu, a.fiscounter,
        (SELECT sum(s.tutar) FROM adisyonsatir s WHERE s.fiscounter = a.fiscounter), a.asaati, a.yazcount, m.sezlong,
        (SELECT count(*)::integer FROM adisyonsatir s WHERE s.fiscounter = a.fiscounter)
    FROM masa m LEFT JOIN adisyon a ON a.fiscounter = acik_adisyon(m.depkodu, m.masano)
    WHERE m.depkodu = $1 ORDER BY m.id $$;

CREATE FUNCTION mpos_odemeturleri() RETURNS TABLE (odemeturu text, odemeadi text, dept text) LANGUAGE sql AS $$
    SELECT o.odemeturu, o.odemeadi, o.dept FROM odemeturu o ORDER BY o.odemeturu $$;

CREATE FUNCTION mpos_parametreler() RETURNS TABLE (uygulamamodu integer, usesezlong text, usecart text,
    useadd text, usecallgarson text) LANGUAGE sql AS $$
    SELECT p.uygulamamodu, p.usesezlong, p.usecart, p.useadd, p.usecallgarson FROM parametreler p $$;
